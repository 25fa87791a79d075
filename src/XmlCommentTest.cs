/*
 * Parses the assigned XML asset, finds the first Root node, and logs every tag name depth-first,
 * each parent before its children.
 */
using Common.Xml;
using UnityEngine;

namespace Game {
	public class XmlCommentTest : MonoBehaviour {
		[SerializeField]
		private TextAsset xmlFile;

		private void Awake() {
			var reader = new SimpleXmlReader();
			var node = reader.Read(xmlFile.text).FindFirstNodeInChildren("Root");
			DisplayTagName(node);
		}

		private void DisplayTagName(SimpleXmlNode node) {
			Debug.Log(node.TagName);
			foreach(var child in node.Children) {
				DisplayTagName(child);
			}
		}
	}
}
