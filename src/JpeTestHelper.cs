/*
 * Spawns an indicator prefab at the tile given by each processed-node signal. A start signal
 * destroys every existing indicator, so only the current run's markers stay. Listeners are added
 * in Awake and removed in OnDestroy.
 */
using Common;
using Common.Signal;
using Common.Utils;

using UnityEngine;

namespace Game {
  internal class JpeTestHelper : MonoBehaviour {
    [SerializeField] private GameObject indicatorPrefab;
    private SimpleList<GameObject> indicators = new SimpleList<GameObject>();

    private void Awake() {
      Assertion.AssertNotNull(indicatorPrefab);
      GameSignals.START_JPE.AddListener(OnStartJpe);
      GameSignals.PROCESSED_NODE.AddListener(OnProcessedNode);
    }

    private void OnDestroy() {
      GameSignals.START_JPE.RemoveListener(OnStartJpe);
      GameSignals.PROCESSED_NODE.RemoveListener(OnProcessedNode);
    }

    private void OnStartJpe(ISignalParameters parameters) {
      for (int i = 0; i < indicators.Count; i++) {
        Destroy(indicators[i]);
      }
      // The list is emptied after destroying, so it holds no references to destroyed objects.
      indicators.Clear();
    }

    private void OnProcessedNode(ISignalParameters parameters) {
      Tile tile = parameters.GetParameter("Tile") as Tile;
      GameObject newIndicator = Instantiate(indicatorPrefab, tile.Cell.CenterWorldPosition, Quaternion.identity);
      indicators.Add(newIndicator);
    }
  }
}
