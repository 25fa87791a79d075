/*
 * Gathers meshes under one parent and combines them once additions stop. Each dispatch of the
 * configured signal reparents the passed GameObject under this object and sends MESH_ADDED to a
 * three-state machine. Idle moves to Wait, which runs a five-second timed wait and, on FINISHED,
 * moves to Combine. Combine merges the children and returns to Idle. Update must tick the machine
 * for the wait to advance.
 */
using UnityEngine;
using Common;
using Game;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Signal;

class MeshCombiner : MonoBehaviour
{
    [SerializeField]
    private string signalToListen;

    [SerializeField]
    private proMeshCombineUtility combiner;

    private Signal signal;

    private Fsm fsm = new Fsm("MeshCombiner");

    private Transform selfTransform;

    private const string IDLE = "Idle";
    private const string MESH_ADDED = "MeshAdded";
    private const string FINISHED = "Finished";

    private void Awake()
    {
        Assertion.AssertNotNull(signalToListen);

        signal = GameSignals.GetSignal(signalToListen);
        signal.AddListener(AddToCombiner);

        Assertion.AssertNotNull(combiner);

        selfTransform = transform;

        PrepareFsm();
    }
    private void OnDestroy()
    {
        signal.RemoveListener(AddToCombiner);
    }

    private void PrepareFsm()
    {
        FsmState idle = fsm.AddState(IDLE);
        FsmState wait = fsm.AddState("Wait");
        FsmState combine = fsm.AddState("Combine");

        // Wait state
        TimedWaitAction waitAction = new TimedWaitAction(wait, null, FINISHED);
        waitAction.Init(5f);
        wait.AddAction(waitAction);

        // Combine state 
        combine.AddAction(new FsmDelegateAction(combine, (owner) => {
            combiner.CombineCustomRuntime(gameObject, false, false);
            Debug.Log("Combined");
            owner.SendEvent(FINISHED);
        }));

        // Setup transitions
        idle.AddTransition(MESH_ADDED, wait);
        wait.AddTransition(FINISHED, combine);
        // A mesh that arrives during the wait re-enters Wait rather than being dropped.
        wait.AddTransition(MESH_ADDED, wait);
        combine.AddTransition(FINISHED, idle);

        fsm.Start(IDLE);
    }

    private void AddToCombiner(ISignalParameters parameters)
    {
        // Expects a GameObject under the "GameObject" key; the cast yields null for anything else.
        GameObject go = parameters.GetParameter("GameObject") as GameObject;
        go.transform.parent = selfTransform;

        fsm.SendEvent(MESH_ADDED);
    }

    private void Update()
    {
        fsm.Update();
    }
}
