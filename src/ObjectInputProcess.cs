using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Places a multi-tile object that follows the mouse. Start resolves the item data from
    /// TileItemId, initialises the selector with it and shows the price when there is one. Each
    /// frame moves the selector. A left release on a valid spot calls ProcessClick, and a middle
    /// release or the R key rotates. Resume reads taskStaticData, so it depends on Start having
    /// run.
    /// </summary>
    internal class ObjectInputProcess : InputProcessAdapter
    {
        private readonly Camera referenceCamera;
        private readonly ObjectTilesSelector selector;
        private readonly PointerInfoDisplay pointerInfo;
        private TileGrid grid;
        private TileItemStaticData taskStaticData;
        /// <summary>
        /// When false, clicks neither check nor spend funds, as in MoveInputProcess.
        /// </summary>
        private readonly bool useFunds;

        public ObjectInputProcess(Camera referenceCamera, ObjectTilesSelector selector, PointerInfoDisplay pointerInfo, bool useFunds)
        {
            this.referenceCamera = referenceCamera;
            this.selector = selector;
            this.pointerInfo = pointerInfo;
            this.useFunds = useFunds;
        }

        public override void Start()
        {
            if (grid == null)
            {
                grid = QuerySystem.Query<TileGrid>("GetTileGrid");
            }

            taskStaticData = TileUtils.ResolveStaticData(TileItemId);

            selector.Init(taskStaticData);
            selector.Move(ResolvePosition());

            pointerInfo.HideDimension();

            if (taskStaticData.Price > 0)
            {
                pointerInfo.SetCost(taskStaticData.Price);
                pointerInfo.Show();
            }
            else
            {
                pointerInfo.Hide();
            }
        }

        /// <summary>
        /// Zeroes the depth so the point lies on the z = 0 plane instead of at the camera's depth.
        /// </summary>
        private Vector3 ResolvePosition()
        {
            Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;
            return position;
        }

        public override void Process()
        {
            selector.Move(ResolvePosition());

            if (Input.GetMouseButtonUp(0) && selector.IsValid)
            {
                ProcessClick();
            }

            if (Input.GetMouseButtonUp(2) || Input.GetKeyDown(KeyCode.R))
            {
                selector.Rotate();
            }
        }

        /// <summary>
        /// With funds in use and a positive price, short funds show a message and stop. Otherwise
        /// the object is added at the selector's min tile and orientation, and only after that is
        /// the price spent.
        /// </summary>
        protected virtual void ProcessClick()
        {
            if (useFunds && taskStaticData.Price > 0)
            {
                var currentFunds = QuerySystem.Query<int>("GetFunds");

                if (currentFunds < taskStaticData.Price)
                {
                    Signal signal = GameSignals.SHOW_FUNDS_TEXT;
                    signal.ClearParameters();
                    signal.AddParameter("Text", LocalizationCenter.GetTranslation("NotEnoughFunds"));
                    signal.AddParameter("Positive", false);
                    signal.Dispatch();
                    return;
                }                
            }

            Signal signalAdd = GameSignals.ADD_OBJECT;
            signalAdd.ClearParameters();
            signalAdd.AddParameter("TileItemStaticData", taskStaticData);
            signalAdd.AddParameter("MinTilePosition", selector.MinTilePosition);
            signalAdd.AddParameter("Orientation", selector.Orientation);
            signalAdd.Dispatch();

            if (useFunds && taskStaticData.Price > 0)
            {
                Signal signalUseFunds = GameSignals.USE_FUNDS;
                signalUseFunds.ClearParameters();
                signalUseFunds.AddParameter("Value", taskStaticData.Price);
                signalUseFunds.AddParameter("Item", taskStaticData.LocalizedName);
                signalUseFunds.Dispatch();
            }
        }

        public override void Pause()
        {
            selector.Hide();
            pointerInfo.Hide();
        }

        public override void Resume()
        {
            selector.Move(ResolvePosition());
            selector.Show();

            if (taskStaticData.Price > 0)
            {
                pointerInfo.Show();
            }
        }

        protected ObjectTilesSelector Selector => selector;
    }
}
