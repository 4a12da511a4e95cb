/*
 * Declares two choice enums, one for how pasted activity bars place their node data and one for
 * whether group bar data is overwritten, plus the IKZCommand interface. The interface describes
 * the document's editing and storage operations: resource-master edits keyed by UPString codes;
 * creation and deletion of activity bars, group bars, constraints and resource bars; insertion,
 * moving and removal of tree nodes; and initialising, loading and saving the document. Nothing
 * here holds state; implementers carry the data and the behaviour.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Kouteizu.IO;
using Kouteizu.DataType;
using Kouteizu.Network;
using Constraint = Kouteizu.Network.Constraint;

namespace Kouteizu.NetworkCommand
{
	#region enum GroupbarOverwriteMode
	/// <summary>
	/// グループバーへのデータの書き換え挙動を示す独自型です。
	/// </summary>
	public enum GroupbarOverwriteMode
	{
		/// <summary>
		/// As the first member its value is 0, so an unassigned field of this enum reads
		/// DONT_OVERWRITE rather than UNKNOWN.
		/// </summary>
		DONT_OVERWRITE,	// 上書きしない
		OVERWRITE,		// 上書きする
		UNKNOWN			// 不明
	}
	#endregion // enum GroupbarOverwriteMode

	#region enum BarPasteMode
	/// <summary>
	/// アクティビティバーを貼り付ける際のノードデータの配置モードを示す独自型です。
	/// </summary>
	public enum BarPasteMode
	{
		/// <summary>
		/// MERGE is 0 and so is the default value of this enum.
		/// </summary>
		MERGE,		// 統合
		INSERT,		// 挿入
		UNSORTED,	// 未分類に配置
		FLAT			// バーレベルで順次新規追加
	}
	#endregion // enum BarPasteMode

	#region interface IKZCommand
	/// <summary>
	/// With no access modifier this top-level interface is internal, so only types in this assembly
	/// can implement or name it.
	/// </summary>
	interface IKZCommand
	{
		#region プロパティ

		#region public int CalendarUnit
		/// <summary>
		/// カレンダステータス設定
		/// </summary>
		int CalendarUnit { get; set; }
		#endregion

		#region public int DurationDisplayUnit
		/// <summary>
		/// 工程バー期間表示単位
		/// 
		/// インスタンス変数値を設定する
		/// </summary>
		int DurationDisplayUnit { get; set; }
		#endregion
		#endregion

		#region メソッド
		#region 編集メソッド

		#region void RemoveResourceMaster(UPString szCODEToRemove)
		void RemoveResourceMaster(UPString szCODEToRemove);
		#endregion

		#region System.Data.DataRow GetDataRowOfResourceMaster(UPString szCODE)
		System.Data.DataRow GetDataRowOfResourceMaster(UPString szCODE);
		#endregion

		#region void ChangeResourceCodeOfResourceMaster(Dictionary<UPString, UPString> mapOldCODEToNewCODE)
		/// <summary>
		/// Keys are current codes and values are the codes that replace them.
		/// </summary>
		void ChangeResourceCodeOfResourceMaster(Dictionary<UPString, UPString> mapOldCODEToNewCODE);
		#endregion

		#region System.Data.DataRow InsertNewResourceMaster(UPString szNewCODE, string szDescription, int iIndex)
		System.Data.DataRow InsertNewResourceMaster(UPString szNewCODE, string szDescription, int iIndex);
		#endregion

		#region void ChangeResourceOrderOfResourceMaster(List<UPString> arrayNewOrderOfCODEs)
		void ChangeResourceOrderOfResourceMaster(List<UPString> arrayNewOrderOfCODEs);
		#endregion

		#region Kouteizu.Network.ActivityBar CreateActivityBar(bool bCreateAsMilestone)
		/// <summary>
		/// 工程作成
		/// 
		/// 引数にtrueを指定することで、三角マイルストーンを作成する
		/// </summary>
		/// <param name="bCreateAsMilestone">マイルストーンとして作成する</param>
		/// <returns></returns>
		Kouteizu.Network.ActivityBar CreateActivityBar(bool bCreateAsMilestone);
		#endregion

		#region Kouteizu.Network.ActivityBar CreateGroupBar(TreeNode groupnode)
		/// <summary>
		/// グループバー作成
		/// 
		/// </summary>
		/// <param name="groupnode">グループノード</param>
		/// <returns></returns>
		Kouteizu.Network.ActivityBar CreateGroupBar(TreeNode groupnode);
		#endregion

		#region void DeleteActivityBar(ActivityBar activity)
		/// <summary>
		/// 活動バーに紐付いている先行・進捗を削除して、その後活動バーを削除する
		/// </summary>
		/// <param name="activity"></param>
		void DeleteActivityBar(ActivityBar activity);
		#endregion

		#region Kouteizu.Network.Constraint CreateConstraint(Kouteizu.Network.ActivityBar barPrecedence, ActivityBar barSubsequent)
		/// <summary>
		/// 矢線作成
		/// 
		/// </summary>
		/// <param name="barPrecedence">先行活動バー</param>
		/// <param name="barSubsequent">後続活動バー</param>
		/// <returns>矢線オブジェクト</returns>
		Kouteizu.Network.Constraint CreateConstraint(Kouteizu.Network.ActivityBar barPrecedence, ActivityBar barSubsequent);
		#endregion

		#region void DeleteConstraint(Constraint c)
		/// <summary>
		/// 矢線を削除
		/// </summary>
		/// <param name="c">矢線</param>
		void DeleteConstraint(Constraint c);
		#endregion

		#region Kouteizu.Network.ResourceBar InsertResourceBar(Kouteizu.Network.ActivityBar activity, int nIndex, UPString szRES_CODE)
		Kouteizu.Network.ResourceBar InsertResourceBar(Kouteizu.Network.ActivityBar activity, int nIndex, UPString szRES_CODE);
		#endregion

		#region void RemoveResourceBar(Kouteizu.Network.ResourceBar resourceBar)
		void RemoveResourceBar(Kouteizu.Network.ResourceBar resourceBar);
		#endregion

		#region void RemoveAllResourcesFromActivityBar(Kouteizu.Network.ActivityBar activityBar)
		void RemoveAllResourcesFromActivityBar(Kouteizu.Network.ActivityBar activityBar);
		#endregion

		#region TREEID GetTreeID(TreeNode node)
		/// <summary>
		/// 指定したノードの TREEID を調べて返します。<br/>
		/// 指定したノードのツリーが配置対象ツリーではないもの（つまりWBSグループかMSツリー）だった場合は
		/// 例外 ArgumentException を発生させます。
		/// </summary>
		/// <param name="node">TreeNode オブジェクト</param>
		/// <returns>配置対象ツリーであるなら TREEID.ID_1、TREEID.ID_2、…、TREEID.ID_6 のいずれか。
		/// 配置対象ツリーでない場合は、例外 ArgumentException の発生。</returns>
		TREEID GetTreeID(TreeNode node);
		#endregion

		#region bool RemoveNode(TreeNode node, bool bCheckOnly)
		/// <summary>
		/// ノードを削除します。
		/// </summary>
		/// <param name="node"></param>
		/// <param name="bCheckOnly"></param>
		/// <returns></returns>
		bool RemoveNode(TreeNode node, bool bCheckOnly);
		#endregion

		#region bool MoveNode(TreeNode nodeToMove, TreeNode nodeNewParent, int iIndex, bool bCheckOnly)
		/// <summary>
		/// Like RemoveNode, InsertNode and DOCSCopyView, this returns bool and takes a bCheckOnly
		/// flag as its last argument.
		/// </summary>
		bool MoveNode(TreeNode nodeToMove, TreeNode nodeNewParent, int iIndex, bool bCheckOnly);
		#endregion

		#region bool InsertNode(TreeNode nodeParent, int nIndex, bool bInsertAsGroupNode, out TreeNode newCreatedNode, bool bCheckOnly)
		/// <summary>
		/// Because newCreatedNode is an out parameter, every implementation must assign it on each
		/// return path, including when it returns false.
		/// </summary>
		bool InsertNode(TreeNode nodeParent, int nIndex, bool bInsertAsGroupNode, out TreeNode newCreatedNode, bool bCheckOnly);
		#endregion

		#region void CorrectGroupNameAndDescription(bool bGroupNodeNamePriority)
		void CorrectGroupNameAndDescription(bool bGroupNodeNamePriority);
		#endregion

		#region void SetTextOfTreeNodeFromS_DESOfNodeTag()
		/// <summary>
		/// 全てのツリーにおいて、ツリーキャプション文字列をノードのタグのS_DESの値に設定する
		/// </summary>
		void SetTextOfTreeNodeFromS_DESOfNodeTag();
		#endregion

		#region void InitializeDocument()
		void InitializeDocument();
		#endregion

		#region void LoadDocument(StorageIO io, string szStorageName)
		void LoadDocument(StorageIO io, string szStorageName);
		#endregion

		#region void LoadDocument(StorageIO io, string szStorageName, string szUserName, string szPassword)
		void LoadDocument(StorageIO io, string szStorageName, string szUserName, string szPassword);
		#endregion

		#region void SaveDocument(StorageIO io, string szStorageName)
		void SaveDocument(StorageIO io, string szStorageName);
		#endregion

		#region void SaveDocument(StorageIO io, string szStorageName, string szUserName, string szPassword, bool bUseExistingStorageForSave)
		/// <summary>
		/// The flags bResetAllOBJIDs and bResetAllNODEIDs share their names with the parameters of
		/// NetworkToDataSet.Execute, and bGroupNodeNamePriority shares its name with the parameter
		/// of CorrectGroupNameAndDescription.
		/// </summary>
		void SaveDocument(StorageIO io, string szStorageName,
		                  string szUserName, string szPassword,
		                  bool bUseExistingStorageForSave,
		                  bool bUseExistingTableForSave,
		                  bool bResetAllOBJIDs,
		                  bool bResetAllNODEIDs,
		                  bool bGroupNodeNamePriority);
		#endregion

		#region bool DOCSCopyView(TREEID idTreeSrc, TREEID idTreeDst, bool bCheckOnly)
		/// <summary>
		/// TREEID has aliases with equal values (RESOURCE and ID_R are 0, WBS and ID_1 are 1, SW,
		/// ID_MS and ID_MAX are 7), so either name of a pair passes the same tree.
		/// </summary>
		bool DOCSCopyView(TREEID idTreeSrc, TREEID idTreeDst, bool bCheckOnly);
		#endregion

		#region TreeNode DOCSLowerTree(TREEID eTreeID, uint iDepth, bool bIncludeUnsortedGroup, bool bIncludeUnsortedGroupEvenIfEmpty)
		/// <summary>
		/// NodeTag を除いたノードデータをツリー生成して返す
		/// </summary>
		/// <remarks>A_TREEX データ作成、バー貼り付け文字列データ作成時に使用する</remarks>
		TreeNode DOCSLowerTree(TREEID eTreeID, uint iDepth, bool bIncludeUnsortedGroup, bool bIncludeUnsortedGroupEvenIfEmpty);
		#endregion

		#region void MoveBar(AbstractBar bar, TreeNode nodeDestination)
		/// <summary>
		/// Takes AbstractBar, the element type NetworkToDataSet reads from a node tag's
		/// AbstractBars list.
		/// </summary>
		void MoveBar(AbstractBar bar, TreeNode nodeDestination);
		#endregion
		#endregion
		#endregion
	}
	#endregion
	
}
