/*
 * A tree node of cashflow figures. Each entry holds its own income and expense as reactive values
 * and owns child entries keyed by id, and AddChild also sets the child's parent link. Totals and
 * Depth are worked out on every read by recursing through children or parents, so nothing is
 * cached. The setters store negative amounts as zero.
 */
using Common;
using System;
using UniRx;

namespace Game
{
	public class CashflowEntry
	{
		private string id;
		private CashflowEntry parent;

		private ReactiveProperty<int> income = new ReactiveProperty<int>();
		private ReactiveProperty<int> expense = new ReactiveProperty<int>();

		private ListDictionary<string, CashflowEntry> childEntries = new ListDictionary<string, CashflowEntry>();

		public CashflowEntry(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// The child is keyed by its Id at the time it is added. Its parent link is replaced, but
		/// it is not taken out of an earlier parent's children.
		/// </summary>
		public void AddChild(CashflowEntry child)
		{
			childEntries.Add(child.Id, child);
			child.parent = this;
		}

		public CashflowEntry GetChild(string entryId)
		{
			return childEntries.GetWithKey(entryId);
		}

		public int ChildCount
		{
			get { return childEntries.Count; }
		}

		public CashflowEntry GetChildAt(int index)
		{
			return childEntries.GetAt(index);
		}

		public string LocalizedDescription
		{
			get { return LocalizationCenter.GetTranslation(id); }
		}

		/// <summary>
		/// Own income plus that of every descendant; for example, an entry with 100 and two
		/// children with 50 and 30 gives 180.
		/// </summary>
		public int TotalIncome
		{
			get { return income.Value + TotalChildIncome; }
		}

		public int TotalExpense
		{
			get { return expense.Value + TotalChildExpense; }
		}

		/// <summary>
		/// Adds up the income of all the childs and gets the sum.
		/// </summary>
		private int TotalChildIncome
		{
			get
			{
				int totalChildIncome = 0;
				for (int i = 0; i < childEntries.Count; ++i)
				{
					totalChildIncome += childEntries.GetAt(i).TotalIncome;
				}
				return totalChildIncome;
			}
		}

		private int TotalChildExpense
		{
			get
			{
				int totalChildExpense = 0;
				for (int i = 0; i < childEntries.Count; ++i)
				{
					totalChildExpense += childEntries.GetAt(i).TotalExpense;
				}
				return totalChildExpense;
			}
		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public int Income
		{
			get { return income.Value; }
		}

		/// <summary>
		/// Negative values are stored as 0, so -20 becomes 0 while 20 stays 20.
		/// </summary>
		public void SetIncome(int income)
		{
			this.income.Value = income < 0 ? 0 : income;
		}

		/// <summary>
		/// The subscription handle is discarded, so this class never disposes it.
		/// </summary>
		public void SubscribeIncome(Action<int> subscriber)
		{
			income.Subscribe(subscriber);
		}

		public int Expense
		{
			get { return expense.Value; }
		}

		/// <summary>
		/// Returns the number of layers deeper. If this entry is not a child of any other entry, then it returns 0.
		/// </summary>
		public int Depth
		{
			get
			{
				if (parent == null)
				{
					return 0;
				}
				// For example, root to child to grandchild gives a Depth of 2 for the grandchild.
				return 1 + parent.Depth;
			}
		}

		public CashflowEntry Parent
		{
			get { return parent; }
		}

		public void SetExpense(int expense)
		{
			this.expense.Value = expense < 0 ? 0 : expense;
		}

		public void SubscribeExpense(Action<int> subscriber)
		{
			expense.Subscribe(subscriber);
		}
	}
}
