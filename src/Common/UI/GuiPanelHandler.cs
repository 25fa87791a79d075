using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shows and hides a panel: Open activates the panel root, Close deactivates it.
    /// </summary>
    public class GuiPanelHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject panelRoot;

        private bool opened;

        private void Awake()
        {
            Assertion.AssertNotNull(panelRoot);
        }

        public bool Opened
        {
            get { return opened; }
        }

        public void Open()
        {
            panelRoot.SetActive(true);
            opened = true;
        }

        public void Close()
        {
            panelRoot.SetActive(false);
            opened = false;
        }
    }
}
