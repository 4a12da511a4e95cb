using System;
using Kouteizu.DataType;

namespace Kouteizu.Network
{
	#region public enum TYPEC	DLL_INTERFACE : int
	/// <summary>
	/// A_ABD.TYPEP
	/// </summary>
	public enum TYPEC : int 
	{
		/// <summary>
		/// The values are implicit, 0 to 3, and match the stored TYPEP numbers. Reordering or
		/// inserting members changes how stored data is read.
		/// </summary>
		S_FS,  // 終了−開始依存 (=A_ABD.TYPEP=0)
		S_FF,  // 終了−終了依存 (=A_ABD.TYPEP=1)
		S_SS,  // 開始−開始依存 (=A_ABD.TYPEP=2)
		S_SF   // 開始−終了依存 (=A_ABD.TYPEP=3)
	};
	#endregion // public enum TYPEC	DLL_INTERFACE : int
	
	#region public enum TREEID
	/// <summary>
	/// ツリーのIDです。ツリーの数は 8 と決まっています。<br/>
	/// （グループ A_TREER と 6 個の配置対象ツリー A_TREE1, …, A_TREE6 と 制約ツリー A_TREEMS の計８個）
	/// </summary>
	public enum TREEID : int
	{
		/// <summary>
		/// 木なし。基本的には使われません。
		/// </summary>
		ID_NONE = -1,

		/// <summary>
		/// ID の最小値です。
		/// </summary>
		ID_MIN = 0,

		/// <summary>
		/// グループ（WBS グループ）のツリーです。
		/// </summary>
		ID_R = 0,

		/// <summary>
		/// 資源ツリーです（A_TREER）。
		/// </summary>
		RESOURCE = 0,

		/// <summary>
		/// 配置対象ツリーのIDです。列挙名の末尾の数字はそのツリーの番号です。
		/// </summary>
		ID_1 = 1,
		/// <summary>
		/// Some names share a value. ID_MIN, ID_R and RESOURCE are all 0, WBS equals ID_1, and
		/// ID_MS, SW and ID_MAX are all 7. A switch can list only one name per value. Eight-slot
		/// arrays are indexed with (int)TREEID from 0 to 7.
		/// </summary>
		ID_2 = 2,
		ID_3 = 3,
		ID_4 = 4,
		ID_5 = 5,
		ID_6 = 6,

		/// <summary>
		/// バーチャートの行を作る作業ツリー（A_TREE1）です。
		/// </summary>
		WBS = 1,

		/// <summary>
		/// 制約ツリーのIDです。列挙名の MS はマイルストーン（イベント）の略称です。
		/// </summary>
		ID_MS = 7,

		/// <summary>
		/// バーチャートのマイルストーン欄を作るツリー（A_TREEMS）です。
		/// </summary>
		SW = 7,

		/// <summary>
		/// ID の最大値です。
		/// </summary>
		ID_MAX = 7,

		/// <summary>
		/// ツリーの個数（カウント）です。
		/// </summary>
		COUNT = 8
	}
	#endregion // public enum TREEID

	#region public enum NODESTATUS
	/// <summary>
	/// A_NODER、A_NODE1〜A_NODE6、A_NODEMS の LONG に格納されるノードプロパティフラグです。
	/// </summary>
	[Flags]
	public enum NODESTATUS
	{
		/// <summary>
		/// グループノードの場合、それが指定されます。
		/// （無指定の場合、配置対象ノードです。
		/// 制約ツリーは無条件で制約ノードですが、定義上は無指定扱いにしておきます）
		/// </summary>
		WBSINFO_GROUPNODE							= 0x00001,

		/// <summary>
		/// 非表示設定の場合、その指定です。
		/// </summary>
		WBSINFO_HIDE_IN_BARCHART					= 0x00010,
		WBSINFO_DEAD								= 0x00020,

		/// <summary>
		/// These bits are not in value order. Forbid-self is 0x10000, forbid-descendant 0x20000,
		/// permit-self 0x40000 and permit-descendant 0x80000.
		/// </summary>
		WBSINFO_PERMIT_SELF_PROPERTY				= 0x40000,
		WBSINFO_FORBID_SELF_PROPERTY				= 0x10000,
		WBSINFO_PERMIT_DESCENDANT_PROPERTY			= 0x80000,
		WBSINFO_FORBID_DESCENDANT_PROPERTY			= 0x20000
	};
	#endregion // public enum NODESTATUS

	#region public enum RESOURCESTATUS
	/// <summary>
	/// 資源ツリー（A_NODER）のノードの S_STATUS に格納されるフラグです。
	/// </summary>
	[Flags]
	public enum RESOURCESTATUS
	{
		/// <summary>
		/// 未分類グループ（資源ツリーの最後のノード）。グループノードで、ドラッグできません。
		/// </summary>
		RS_UNSORTED									= 0x00011
	};
	#endregion // public enum RESOURCESTATUS

	#region public enum ARCS
	/// <summary>
	/// A_ACP、A_ACS を介した WBS 作業者権限設定によるアロー表示状態です。
	/// </summary>
	[Flags]
	public enum ARCS
	{
		/// <summary>
		/// These are ORed into and masked out of a bar's S_STATUS. For example, BarCopier sets and
		/// clears ARCS_MILESTONE there.
		/// </summary>
		ARCS_HIDE =       0x1000,
		ARCS_READONLY =   0x2000,
		ARCS_HAMMOCK =    0x4000,
		ARCS_MILESTONE =  0x8000,
		ARCS_DONTDELETE = 0x10000,
	}
	#endregion // public enum ARCS
}
