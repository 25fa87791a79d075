/*
 * Builds an XML string whose Root holds inner text, child elements, an empty element and a
 * self-closing tag. It parses the string and logs each node's tag name and inner text depth-first.
 */
using Common.Xml;
using UnityEngine;

namespace Game {
	public class XmlInnerTextTest : MonoBehaviour {
		[SerializeField]
		private string innerText = "This is the innertext";

		private void Awake() {
			var text =
				"<Root attribute=\"Hello\">"+innerText+"<PublishedFileId>1140853417</PublishedFileId><Name>ReplaceKitchenSink</Name><Description>Replaces the kitchen sink</Description><IconFileName>Image.png</IconFileName><Empty></Empty><TerminalTag /></Root>";
			var reader = new SimpleXmlReader();
			var node = reader.Read(text).FindFirstNodeInChildren("Root");
			DisplayInnerText(node);
		}
		
		/// <summary>
		/// Recurses through the children after logging each node, so nested elements appear after
		/// their parent in the log.
		/// </summary>
		private static void DisplayInnerText(SimpleXmlNode node) {
			Debug.LogFormat("{0}: {1}",node.TagName,node.InnerText);
			foreach(var child in node.Children) {
				DisplayInnerText(child);
			}
		}
	}
}
