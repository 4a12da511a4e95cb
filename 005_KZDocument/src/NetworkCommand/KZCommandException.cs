/*
 * Defines an exception for failed document commands that can carry the tree node and activity bar
 * involved; the message-only constructor leaves both null.
 */
using System;
using System.Windows.Forms;

using Kouteizu.Network;

namespace Kouteizu.NetworkCommand {
	public class KZCommandException : Exception {
		public TreeNode Node {
			get;
			private set;
		}
		public ActivityBar Bar {
			get;
			private set;
		}
		public KZCommandException(string message)
			: base(message) {
		}
		public KZCommandException(string message, TreeNode node, ActivityBar bar)
			: base(message) {
			this.Node = node;
			this.Bar = bar;
		}
	}
}
