/*
 * Re-applies each RectTransform's anchored position, recursively through all descendants, by
 * setting it to zero and then back.
 */
using UnityEngine;

public static class GuiUtils
{
	static readonly Vector2 DUMMY_ANCHOR = new Vector2(0,0);

	public static void FiddleChildPositions(RectTransform rect)
	{
		Vector2 anchor = rect.anchoredPosition;
		rect.anchoredPosition = DUMMY_ANCHOR;
		rect.anchoredPosition = anchor;

		foreach (RectTransform child in rect)
		{
			FiddleChildPositions(child);
		}
		}
	}
