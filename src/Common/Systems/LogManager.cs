using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// An on-screen log: each message becomes a line of the label, and goes to the console too.
    /// </summary>
    public class LogManager : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        private void Awake()
        {
            Assertion.AssertNotNull(label);
        }

        public void Log(string message)
        {
            Debug.Log(message);
            AddLine(message);
        }

        public void LogError(string message)
        {
            Debug.LogError(message);
            AddLine(message);
        }

        private void AddLine(string message)
        {
            label.text = string.IsNullOrEmpty(label.text) ? message : label.text + "\n" + message;
        }
    }
}
