/*
 * Shows notifications as pooled UI rows. Callers use the static AddNotification, which packs the
 * text id, optional parameters and optional focus resolver into the ADD_NOTIFICATION signal. The
 * listener builds a NotificationEntry, requests a row from the pool, parents it under
 * entriesParent and maps the entry to its row. Dismiss and clear-all signals recycle the rows and
 * remove them from the map.
 */
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.Signal;

namespace Game{
	public class NotificationManager : SignalHandlerAcademiaComponent{

		[SerializeField] PrefabManager pool;
		[SerializeField] RectTransform entriesParent;

		/// <summary>
		/// Entries are keyed by reference, so dismissing needs the same entry object the row was
		/// given.
		/// </summary>
		Dictionary<NotificationEntry, NotificationEntryDisplay> entryMap = new Dictionary<NotificationEntry, NotificationEntryDisplay>();

		public NotificationManager(){
		}

		protected override void Awake(){
			base.Awake();

			Assertion.AssertNotNull(pool);
			Assertion.AssertNotNull(entriesParent);


			AddSignalListener(GameSignals.ADD_NOTIFICATION, AddNotification);
			AddSignalListener(GameSignals.DISMISS_NOTIFICATION, DismissNotification);
			AddSignalListener(GameSignals.CLEAR_ALL, ClearAll);
		}

		void AddNotification(ISignalParameters parameters){
			string textId = parameters.GetParameter("TextId") as string;
			NotificationEntry entry = new NotificationEntry(textId);

			// Optional values are read only when present; otherwise the entry gets no format
			// arguments or no focus resolver.
			if(parameters.HasParameter("Parameters")){
				object[] array = parameters.GetParameter("Parameters") as object[];
				entry.Parameters = array;
			}

			if(parameters.HasParameter("FocusResolver")){
				INotificationFocusResolver resolver = parameters.GetParameter("FocusResolver") as INotificationFocusResolver;
				entry.FocusResolver = resolver;
			}

			GameObject instance = pool.Request("NotificationEntryDisplay");
			instance.transform.SetParent(entriesParent);
			// Scale is reset after reparenting because SetParent keeps world scale by default, and
			// the parent's scale would otherwise change the row's local scale.
			instance.transform.localScale = VectorUtils.ONE;
			NotificationEntryDisplay display = instance.GetComponent<NotificationEntryDisplay>();
			display.Init(entry);
			entryMap[entry] = display;
		}

		void DismissNotification(ISignalParameters parameters){
			NotificationEntry entry = parameters.GetParameter("NotificationEntry") as NotificationEntry;
			// The entry must belong to a live row; a missing row fails the assertion.
			NotificationEntryDisplay display = entryMap.Find(entry);
			Assertion.AssertNotNull(display);
			display.Recycle();
			entryMap.Remove(entry);
		}

		void ClearAll(ISignalParameters parameters){
			foreach(var kvp in entryMap){
				kvp.Value.Recycle();
			}
			// The map is emptied after the loop, because removing entries inside the foreach would
			// break the enumeration.
			entryMap.Clear();
		}

		/// <summary>
		/// Null optional arguments are left out of the signal entirely.
		/// </summary>
		public static void AddNotification(string textId, object[] parameters = null, INotificationFocusResolver focusResolver = null){
			Signal signal = GameSignals.ADD_NOTIFICATION;
			signal.ClearParameters();
			signal.AddParameter("TextId", textId);
			if(parameters != null){
				signal.AddParameter("Parameters", parameters);
			}
			if(focusResolver != null){
				signal.AddParameter("FocusResolver", focusResolver);
			}
			signal.Dispatch();
		}
	}
}
