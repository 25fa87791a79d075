/*
 * Component that runs the base signal-handler setup on awake and adds nothing of its own.
 */
using Common;
using Common.Query;
using Common.Query.Worker;
using Common.Signal;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ModsPanelHandler : SignalHandlerAcademiaComponent
    {

        protected override void Awake()
        {
            base.Awake();

        }
    }
}
