/*
 * A toggle mode that also shows the routes of one route type. After the base dispatches the on
 * signal, it shows that type's routes and disables closing a route.
 */
using Common.Signal;

namespace Game
{
    internal class ToggleRoutingInputProcess : ToggleSignalInputProcess
    {
        private RouteType routeType;

        public ToggleRoutingInputProcess(Signal onSignal, Signal offSignal, RouteType routeType) : base(onSignal, offSignal)
        {
            this.routeType = routeType;
        }

        public override void Start()
        {
            base.Start();

            Signal showRouteSignal = GameSignals.SHOW_ROUTES;
            showRouteSignal.ClearParameters();
            showRouteSignal.AddParameter("RouteType", routeType);
            showRouteSignal.Dispatch();

            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();
        }
    }
}
