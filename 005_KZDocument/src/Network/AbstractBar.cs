/*
 * Adds a stored object ID to the row-convertible base, plus abstract queries for whether a bar is
 * an activity bar and which trees it can hold nodes for.
 */
using System.Windows.Forms;
using Kouteizu.DataType;

namespace Kouteizu.Network {
	public abstract class AbstractBar : AbstractARC {
		public UPString S_STORED_OBJID;

		public abstract bool IsActivityBar();

		public abstract ActivityBar GetActivityBar();

		public abstract bool CanAttachToTreeNode(TREEID eTreeID);

		public abstract TreeNode GetTreeNode(TREEID eTreeID);

		public abstract void SetTreeNode(TREEID eTreeID, TreeNode node);

	};

}
