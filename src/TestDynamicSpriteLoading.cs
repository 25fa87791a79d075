/*
 * Loads a PNG from the streaming assets folder into a mipmapped texture and shows it as a centered
 * sprite, or logs an error if the file is missing.
 */
using System.IO;
using UnityEngine;

public class TestDynamicSpriteLoading : MonoBehaviour {
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	[SerializeField]
	private string imagePath = "Sprites/TestWall.png";
	
	private void Awake() {
		var path = Application.streamingAssetsPath + "/" + imagePath;
		if(File.Exists(path)) {
			var rawData = File.ReadAllBytes(path);
			var texture = new Texture2D(2, 2, TextureFormat.BGRA32, true);
			texture.LoadImage(rawData);
			// At 384 pixels per unit, a 384-pixel image spans one world unit.
			var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,
				0.5f), 64*6);
			spriteRenderer.sprite = sprite;
		}
		else {
			Debug.LogError("File not found: "+path);
		}
	}
}
