/*
 * Dispatches one or more game signals when the left mouse button goes down while the pointer is
 * outside this element. Pointer enter and exit events keep pointerOutside current. DoInputProcess,
 * registered with the InputProcessor, counts the frames the object has been active so that the
 * click which opened it is ignored.
 */
using System.Collections;
using Academia;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
	class DispatchSignalOnClickOutside : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] string signalToDispatch;
		[SerializeField] string[] otherSignalsToDispatch;

		[SerializeField] InputProcessor inputProcessor;

		int activeFrameCount;

		bool pointerOutside = true;

		void Awake()
		{
			Assertion.AssertNotEmpty(signalToDispatch);
			Assertion.AssertNotNull(inputProcessor);

			inputProcessor.SetInputProcess(DoInputProcess);
		}

		public void OnPointerEnter (PointerEventData eventData)
		{ pointerOutside = false; }

		public void OnPointerExit (PointerEventData eventData)
		{ pointerOutside = true; }

		void DoInputProcess()
		{
			// While inactive the counter stays at 0, so every reopening skips its first frame
			// again.
			if (!gameObject.activeInHierarchy)
			{
				activeFrameCount = 0;
				return;
			}

			activeFrameCount ++;
			// Clamped at 10 so the count stays bounded while the element is open; any value above
			// 1 counts as ready.
			activeFrameCount = Mathf.Clamp(activeFrameCount, 0, 10);

			// give one frame to open this dialog
			if (activeFrameCount <= 1) return;

			if (Input.GetMouseButtonDown(0) && pointerOutside) {
				StartCoroutine(Dispatch());
			}
		}

		/// <summary>
		/// Dispatch waits a frame, sends the main signal and then the extra signals in order, and
		/// finally resets the counter.
		/// </summary>
		IEnumerator Dispatch()
		{
			// give one frame to close the tooltip
			yield return null;

			GameSignals.Dispatch(signalToDispatch);

			if (otherSignalsToDispatch != null && otherSignalsToDispatch.Length > 0)
			{
				for (int s = 0; s < otherSignalsToDispatch.Length; ++s)
				{
					GameSignals.Dispatch(otherSignalsToDispatch[s]);
				}
			}

			activeFrameCount = 0;
		}
	}
}
