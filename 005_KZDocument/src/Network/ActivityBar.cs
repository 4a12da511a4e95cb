/*
 * Holds one scheduling activity as a set of public fields, and moves those fields between the
 * object, a DataRow and display strings. The constructor runs SetDefaultValues, which allocates
 * fixed-length arrays: 3 time and symbol slots, 20 notes and 5 URL pairs. ConvertTo, ConvertFrom,
 * GetFieldString and the copy methods all index these arrays by hard-coded position, and array
 * index i is stored under column suffix i+1. Tree links live in an eight-slot array keyed by
 * TREEID. CanAttachToTreeNode, GetTreeNode and SetTreeNode decide which slots are allowed from the
 * home tree, the milestone flag and whether resource bars exist. ConvertFrom adds the bar to a
 * shared OBJID index only after every column is read and the ID is new to both indexes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Kouteizu.DataType;

namespace Kouteizu.Network
{
    public class ActivityBar : AbstractBar
    {
        /// <summary>
        /// IsMilestone tests this against ARCS.ARCS_MILESTONE, and that bit is the one the tree
        /// rules in this class depend on.
        /// </summary>
        public UInt32 S_STATUS;			///< 作業の状態を表すフラグのセット。0x8000: マイルストーン。0x4000: カテゴリー。
        /// <summary>
        /// A value from 1 to 7 inclusive makes IsGroupBar true, which limits the bar to the single
        /// tree slot with that number. SetDefaultValues sets -1, and 0 also counts as not a group.
        /// </summary>
        public Int32 S_HOMETREEID;		///< 作業が自分自身や資源情報を登録する時の、登録すべきツリーを登録する。-1だと色々な配慮は無い。
        public UPString S_CODE;			///< 作業のコード。ツリーを定義する時、各ノードにコードを設定できるようにするが、恐らくノードとのリレーション情報だけで、ここにコードを記録すると思う。
        public string S_DES;			///< 作業の説明
        /// <summary>
        /// S_ES and S_EF each hold three entries, which ConvertTo and ConvertFrom store under
        /// column suffixes 1 to 3, so index 0 becomes S_ES1 and S_EF1. GetFieldString can apply the
        /// 24:00 display rule to end times but never to start times.
        /// </summary>
        public DateTime[] S_ES;	///< 作業の開始時刻。[計画、見込み、実績]。
        public DateTime[] S_EF;	///< 作業の終了時刻。[計画、見込み、実績]。
        /// <summary>
        /// Each of the six symbol and colour arrays has three entries, one per time slot, stored
        /// under suffixes 1 to 3. SetDefaultValues leaves them zero-filled rather than -1.
        /// </summary>
        public int[] S_LSYM;			///< 左の目印。-1だと表示しない。
        public int[] S_LCOL;			///< 左の目印の色
        public int[] S_CSYM;			///< 中の目印。-1だと表示しない。
        public int[] S_CCOL;			///< 中の目印の色
        public int[] S_RSYM;			///< 右の目印。-1だと表示しない。
        public int[] S_RCOL;			///< 右の目印の色
        /// <summary>
        /// The KZInt32 and KZDouble fields are reset with default values, written and read under
        /// columns of the same name, and copied by plain assignment.
        /// </summary>
        public KZInt32 S_SETUP_E;		///< 段取りにかかる時間 (分単位)
        public KZInt32 S_SETUP_I;		///< 段取に取りかわる時間
        public KZInt32 S_SETUP_A;		///< 段取に取りかかるべき時間
        public KZInt32 S_DU;            ///< 本作業にかかる時間 (分単位)
        public KZInt32 S_TIDY_A;		///< 片付けにかかる時間 (分単位)
        public KZInt32 S_TIDY_I;		///< 片付けに取りかわる時間
        public KZInt32 S_TIDY_E;		///< 片付けに取りかかるべき時間
        public KZInt32 S_WPN;			///< 金額 (k-Bois使わないでScheduledにしか使わない)
        public KZInt32 S_RDU;			///< 流動余裕時間(Redundancy)
        public KZInt32 S_CDU;			///< 注文余裕時間(Completion)
        /// <summary>
        /// Allocation。AFBで處現し、右クリック＞作業＞割り当てを選んで作成する場合の、一日の資源割り当ての分量。
        /// </summary>
        public KZInt32 S_PC;
        public KZDouble S_CQTY;			///< 生産予定数。完成品。但し、作業終了可能な時刻を表すsは現状無し
        public KZDouble S_QTY;			///< 生産必要数。原資品。
        public KZDouble S_CAPACITYPerUNIT;   ///< 単位生産数に要する時間(CAPACITY, HARDNESS)
        ///
        /// 解析を行わない
        ///
        public int S_NO_ANALYSE;   ///< 解析を行わない (このノードは0以外を設定出来ない)
        public int S_LATEST;       ///< 最新の情報

        public KZInt32 S_TFLOAT;   ///< 継承寸法。

        /// <summary>
        /// Twenty entries, stored as columns S_NOTE1 to S_NOTE20. SetDefaultValues fixes the
        /// length, and every column list and copy loop in this class assumes it.
        /// </summary>
        public string[] S_NOTE;///< 作業概要
        public string S_PRIVATE;               ///< 秒速（KZ）でどのように管理するか分からないので、元々の型で割り付けておく。
        /// <summary>
        /// Stored in the READONLY_FIELDS column as a whole value, and GetFieldString formats it as
        /// a plain number.
        /// </summary>
        public ulong READONLY_FIELDS;			///< カレンダー間違って操作したくないぽ。
        public string S_PRIVATE2;				///< 同期で使うよ（自分が見に行ったけど、違ったなぁ）

        /// <summary>
        /// S_URL_DISPLAY_NAME and S_URL_URL are parallel five-entry arrays: entry i of each is
        /// stored under suffix i+1, and both are copied together in one loop.
        /// </summary>
        public string[] S_URL_DISPLAY_NAME;	///< URL表示名
        public string[] S_URL_URL;	///< URL

        /// <summary>
        /// Stored, formatted and copied as a single int.
        /// </summary>
        public int S_TEXT_ALIGN;		///< 作業表示の文字列整列: 各桁の意味は
                                        ///     Constraints.TEXT_ALIGNMENT_DISPLAY
                                        ///     Constraints.TEXT_ALIGNMENT_NOTE
                                        ///     Constraints.TEXT_ALIGNMENT_URL

        private List<Constraint>		m_arrayConstraints = new List<Constraint>();
        /// <summary>
        /// A non-empty list blocks the RESOURCE tree slot in CanAttachToTreeNode, GetTreeNode and
        /// SetTreeNode.
        /// </summary>
        private List<ResourceBar>		m_arrayResourceBars = new List<ResourceBar>();

        /// ツリー情報。レイアウトファイルにツリー毎に色々記述していたので、敢えてリレーション情報を実体に埋め込むことを回避したかったが、
        /// やはり一般性にかけるので、埋め込む。全てこの情報を元に引っ張ってくるかは検討の余地あり。
        private TreeNode[] m_TreeNodes = new TreeNode[8];

        /// <summary>
        /// [constructor]
        /// </summary>
        public ActivityBar() { SetDefaultValues(); }

        /// <summary>
        /// バーが属するドキュメント
        /// </summary>
        public KZDocument Document { get; set; }

        /// <summary>
        /// 資源情報
        /// </summary>
        public List<ResourceBar> ResourceBars
        {
            // Returns the live list, so a caller that adds or removes entries changes the RESOURCE
            // tree rules at once.
            get { return m_arrayResourceBars; }
        }

        /// <summary>
        /// Creates a bar owned by this activity and inserts it at nIndex, or appends it when nIndex
        /// is negative or not below Count. With three bars, nIndex 1 puts the new bar second, while
        /// -1 or 3 puts it last.
        /// </summary>
        public ResourceBar InsertResourceBar(int nIndex)
        {
            ResourceBar r = new ResourceBar(this);
            if (nIndex < 0 || nIndex >= m_arrayResourceBars.Count)
            {
                m_arrayResourceBars.Add(r);
            }
            else
            {
                m_arrayResourceBars.Insert(nIndex, r);
            }
            return r;
        }


        /// <summary>
        /// 制約情報
        /// </summary>
        public List<Constraint> Constraints
        {
            // Returns the live list that DetachAllConstraints empties.
            get { return m_arrayConstraints; }
        }

        /// 制約を全て削除する。そういえば、資源情報を削除したくなった。
        public void DetachAllConstraints()
        {
            // Relies on each Detach call removing that constraint from this list; if Detach left
            // it in place, the loop would never end.
            while (m_arrayConstraints.Count > 0)
            {
                // Takes the last entry each pass instead of enumerating, because Detach changes
                // the list while it is being emptied, and removing from the end shifts no other
                // entries.
                Constraint c = m_arrayConstraints[m_arrayConstraints.Count - 1];
                c.Detach();
            }
        }

        /// <summary>
        /// ActivityBarのタイプチェックメソッド
        /// </summary>
        /// <returns>ActivityBarならばtrue</returns>
        public override bool IsActivityBar()
        {
            return(true);
        }

        /// <summary>
        /// ActivityBarのキャストメソッド
        /// </summary>
        /// <returns>ActivityBarへの参照</returns>
        public override ActivityBar GetActivityBar()
        {
            return (this);
        }

        /// <summary>
        /// Applies the same rules that GetTreeNode and SetTreeNode enforce, in this order. A group
        /// bar may attach only to the tree numbered S_HOMETREEID. Otherwise the RESOURCE tree is
        /// refused while resource bars exist or the bar is a milestone. Otherwise a milestone may
        /// use only ID_MS, and any other bar may use anything except ID_MS. For example, a group
        /// bar with S_HOMETREEID 3 gets true only for the TREEID whose value is 3.
        /// </summary>
        public override bool CanAttachToTreeNode(TREEID eTreeID)
        {
            if ( IsGroupBar() )
            {
                if ( S_HOMETREEID == (int)eTreeID )
                {
                    return(true);
                }
                else
                {
                    return(false);
                }
            }
            else if ( eTreeID == TREEID.RESOURCE )
            {
                /// 1番目の作業ツリーには、資源情報を持つことが出来ない。
                if ( this.ResourceBars.Count > 0 )
                {
                    return(false);
                }
                else if ( this.IsMilestone() )
                { 
                    return(false);
                }
                else
                {
                    return(true);
                }
            }
            else
            {
                // For a non-group bar outside the RESOURCE tree, milestones and ordinary bars
                // split between the ID_MS tree and all other trees.
                if ( IsMilestone() )
                {
                    if ( eTreeID == TREEID.ID_MS )
                    {
                        return(true);
                    }
                    else
                    {
                        return(false);
                    }
                }
                else if ( eTreeID == TREEID.ID_MS )
                {
                    return(false);
                }
                else
                {
                    return(true);
                }
            }
        }

        /// <summary>
        /// TreeNodeとのリレーション情報が内部の配列と食い違っている場合があるので、
        /// 間違いを訂正する。Overriteしてねちこく確認してもいいかもね。
        /// </summary>
        public void CorrectTreeNodeRelations()
        {
            // Calls GetTreeNode only for its side effect, which sets every forbidden slot to null;
            // the returned nodes are discarded. The bound 8 matches the length of m_TreeNodes, and
            // each i is cast to TREEID without checking that the enum defines it.
            for ( int i = 0; i < 8; i++ )
            {
                GetTreeNode((TREEID)i);
            }
        }

        /// <summary>
        /// ツリーとのリレーションのgetアクセッサ
        /// </summary>
        /// <param name="eTreeID">
        /// どのツリーを選択しているのかの情報
        /// </param>
        /// <returns>指定したツリーに対応したTreeNodeへの参照</returns>
        public override TreeNode GetTreeNode(TREEID eTreeID)
        {
            // Reading a slot also clears it when the rules forbid it. A stale reference left after
            // S_HOMETREEID, S_STATUS or the resource list changed is therefore dropped on first
            // access. The group check runs before the RESOURCE check, so a group bar whose home
            // equals the RESOURCE value keeps that slot even when it has resources.
            if ( IsGroupBar() )
            {
                /// グループ作業はそれが所属するツリーにしかリレーションを持たない。
                if ( S_HOMETREEID != (int)eTreeID )
                {
                    m_TreeNodes[(int)eTreeID] = null;
                }
                return(m_TreeNodes[(int)eTreeID]);
            }
            else if ( eTreeID == TREEID.RESOURCE )
            {
                /// 1番目の作業ツリーには、資源情報を持つことが出来ない。
                if ( this.ResourceBars.Count > 0 )
                {
                    // Only the RESOURCE slot is cleared here; the other slots of a bar with
                    // resources are untouched.
                    m_TreeNodes[(int)TREEID.RESOURCE] = null;
                }
                // For a bar without resources, returns whatever is stored, which may be null.
                return(m_TreeNodes[(int)TREEID.RESOURCE]);
            }
            else
            {
                // For a milestone, every slot except ID_MS is cleared and returned as null.
                if ( IsMilestone() )
                {
                    if ( eTreeID != TREEID.ID_MS )
                    {
                        m_TreeNodes[(int)eTreeID] = null;
                    }
                    return(m_TreeNodes[(int)eTreeID]);
                }
                else if ( eTreeID == TREEID.ID_MS )
                {
                    // A non-milestone never keeps an ID_MS node, so the slot is cleared and null
                    // is returned.
                    m_TreeNodes[(int)TREEID.ID_MS] = null;
                    return(m_TreeNodes[(int)TREEID.ID_MS]);
                }
                else
                {
                    return(m_TreeNodes[(int)eTreeID]);
                }
            }
        }

        /// <summary>
        /// ツリーとのリレーションのsetアクセッサ
        /// </summary>
        /// <param name="eTreeID">ツリーを特定するID</param>
        /// <param name="node">TreeNodeへの参照</param>
        public override void SetTreeNode(TREEID eTreeID, TreeNode node)
        {
            // RESOURCE is tested first, before the group and milestone cases, so for that slot
            // only a non-empty resource list can refuse the assignment. A forbidden assignment
            // throws KZDataTypeException instead of being corrected, and the slot keeps its old
            // value.
            if ( eTreeID == TREEID.RESOURCE )
            {
                /// 1番目の作業ツリーには、資源情報を持つことが出来ない。
                if ( this.ResourceBars.Count > 0 )
                {
                    /// こういう状況はプログラムのミスによって生じるので、
                    /// 動的に訂正する方法ではなく、エラーを返して対処させる。
                    throw new KZDataTypeException("SetTreeNode Failed." +
                        " Activity cannot attach to a resource tree when it has some resources.");
                }
                // Passing null stores null and so clears the slot; no null check is made.
                m_TreeNodes[(int)TREEID.RESOURCE] = node;
            }
            else
            {
                // Group bars are checked before milestones. A group bar with the milestone bit set
                // may still attach to its home tree, including ID_MS when that is its home; any
                // other tree throws.
                if ( IsGroupBar() )
                {
                    /// グループ作業はそれが所属するツリーにしかリレーションを持たない。
                    if ( S_HOMETREEID != (int)eTreeID )
                    {
                        /// こういう状況はプログラムのミスによって生じるので、
                        /// 動的に訂正する方法ではなく、エラーを返して対処させる。
                        throw new KZDataTypeException("SetTreeNode Failed."
                            + " The group bar cannot attach to the tree.");
                    }
                    m_TreeNodes[(int)eTreeID] = node;
                }
                else if ( IsMilestone() )
                {
                    if ( eTreeID == TREEID.ID_MS )
                    {
                        m_TreeNodes[(int)eTreeID] = node;
                    }
                    else
                    {
                        // Throws instead of clearing, so the existing slot value stays as it was.
                        throw new KZDataTypeException("SetTreeNode Failed." +
                            " Milestone can attach only to milestone tree.");
                    }
                }
                else
                {
                    // Non-group, non-milestone bars store the node in any non-RESOURCE slot
                    // without further checks.
                    m_TreeNodes[(int)eTreeID] = node;
                }
            }
        }

        /// <summary>
        /// マイルストーンかどうかを確認する
        /// </summary>
        /// <returns>マイルストーンならtrue</returns>
        public bool IsMilestone()
        {
            // True when the ARCS_MILESTONE bit is set in S_STATUS, whatever the other bits hold.
            if ( (S_STATUS & (uint)ARCS.ARCS_MILESTONE)!=0 )
            {
                return(true);
            }
            else
            {
                return(false);
            }
        }

        /// <summary>
        /// グループ作業かどうかを確認する
        /// </summary>
        /// <returns>グループ作業ならtrue</returns>
        public bool IsGroupBar()
        {
            // Both bounds are inclusive: 1 and 7 give true, while the default -1, 0 and 8 give
            // false. A group home therefore always names one of slots 1 to 7 of m_TreeNodes.
            if ( 1 <= S_HOMETREEID && S_HOMETREEID <= 7 )
            {
                return(true);
            }
            else
            {
                return(false);
            }
        }

        /// <summary>
        /// メンバー変数を初期化メソッド。
        /// </summary>
        public override void SetDefaultValues()
        {
            // Runs from the constructor, so every new bar, including those made by the copy
            // methods, starts with fresh arrays of the lengths all indexed code here assumes.
            // Replacing these fields later with arrays of other lengths would make ConvertTo,
            // ConvertFrom, GetFieldString or the copy loops index out of range.
            S_STORED_OBJID			= new UPString();
            S_STATUS				= 0x0000;
            S_HOMETREEID			= -1;			// 何者でもないバー
            S_CODE					= new UPString();
            S_DES					= null;
            // DateTime elements start as DateTime.MinValue, whose time of day is midnight.
            S_ES					= new DateTime[3];
            S_EF					= new DateTime[3];
            S_LSYM					= new int[3];	// 左の目印。-1だと表示しない。
            S_LCOL					= new int[3];	// 左の目印の色
            S_CSYM					= new int[3];	// 中の目印。-1だと表示しない。
            S_CCOL					= new int[3];	// 中の目印の色
            S_RSYM					= new int[3];	// 右の目印。-1だと表示しない。
            S_RCOL					= new int[3];	// 右の目印の色
            S_SETUP_E				= default(KZInt32);		// 段取りにかかる時間 (分単位)
            S_SETUP_I				= default(KZInt32);		// 段取に取りかわる時間
            S_SETUP_A				= default(KZInt32);		// 段取に取りかかるべき時間
            S_DU					= default(KZInt32);		// 本作業にかかる時間 (分単位)
            S_TIDY_A				= default(KZInt32);		// 片付けにかかる時間 (分単位)
            S_TIDY_I				= default(KZInt32);		// 片付けに取りかわる時間
            S_TIDY_E				= default(KZInt32);		// 片付けに取りかかるべき時間
            S_WPN					= default(KZInt32);		// 金額 (k-Bois使わないでScheduledにしか使わない)
            S_RDU					= default(KZInt32);		// 余裕時間 (このノードは0以外を設定出来ない)
            S_CDU					= default(KZInt32);		// こっちは納品余裕で考えていたけどボツ。
            S_PC					= default(KZInt32);
            S_CQTY					= default(KZDouble);
            S_QTY					= default(KZDouble);
            S_CAPACITYPerUNIT		= default(KZDouble);
            /// 解析を行わない
            S_NO_ANALYSE			= 0;			///< 解析を行わない (このノードは0以外を設定出来ない)
            S_LATEST				= 0;			///< 最新の情報

            S_TFLOAT				= default(KZInt32);		///< 継承寸法。

            // Twenty null strings; GetFieldString turns a null entry into an empty string.
            S_NOTE					= new string[20];		///< 作業概要
            S_PRIVATE				= null;			// 秒速（KZ）でどのように管理するか分からないので、元々の型で割り付けておく。
            READONLY_FIELDS			= 0;			// カレンダー間違って操作したくないぽ。
            S_PRIVATE2				= null;			// 同期で使うよ（自分が見に行ったけど、違ったなぁ）

            // Five null entries each; entry i pairs with URL column suffix i+1.
            S_URL_DISPLAY_NAME		= new string[5];
            S_URL_URL				= new string[5];

            S_TEXT_ALIGN			= 0;
        }

        /// <summary>
        /// このオブジェクトからデータテーブルの対応する列に転送する
        /// </summary>
        /// <param name="row">ActivityBarに対応したデータテーブルの行</param>
        public override void ConvertTo(DataRow row)
        {
            // Writes each field to the row column of the same name through KZConvert.ToDB,
            // expanding arrays into numbered columns where index i becomes suffix i+1, so
            // S_NOTE[19] goes to S_NOTE20. These column names must stay in step with ConvertFrom
            // and GetFieldString, which use the same strings.
            KZConvert.ToDB(row, "S_STORED_OBJID", this.S_STORED_OBJID);
            KZConvert.ToDB(row, "S_STATUS", this.S_STATUS);
            KZConvert.ToDB(row, "S_HOMETREEID", this.S_HOMETREEID);
            KZConvert.ToDB(row, "S_CODE", this.S_CODE);
            KZConvert.ToDB(row, "S_DES", this.S_DES);
            KZConvert.ToDB(row, "S_ES1", this.S_ES[0]);
            KZConvert.ToDB(row, "S_EF1", this.S_EF[0]);
            KZConvert.ToDB(row, "S_ES2", this.S_ES[1]);
            KZConvert.ToDB(row, "S_EF2", this.S_EF[1]);
            KZConvert.ToDB(row, "S_ES3", this.S_ES[2]);
            KZConvert.ToDB(row, "S_EF3", this.S_EF[2]);
            KZConvert.ToDB(row, "S_LSYM1", this.S_LSYM[0]);
            KZConvert.ToDB(row, "S_LCOL1", this.S_LCOL[0]);
            KZConvert.ToDB(row, "S_CSYM1", this.S_CSYM[0]);
            KZConvert.ToDB(row, "S_CCOL1", this.S_CCOL[0]);
            KZConvert.ToDB(row, "S_RSYM1", this.S_RSYM[0]);
            KZConvert.ToDB(row, "S_RCOL1", this.S_RCOL[0]);
            KZConvert.ToDB(row, "S_LSYM2", this.S_LSYM[1]);
            KZConvert.ToDB(row, "S_LCOL2", this.S_LCOL[1]);
            KZConvert.ToDB(row, "S_CSYM2", this.S_CSYM[1]);
            KZConvert.ToDB(row, "S_CCOL2", this.S_CCOL[1]);
            KZConvert.ToDB(row, "S_RSYM2", this.S_RSYM[1]);
            KZConvert.ToDB(row, "S_RCOL2", this.S_RCOL[1]);
            KZConvert.ToDB(row, "S_LSYM3", this.S_LSYM[2]);
            KZConvert.ToDB(row, "S_LCOL3", this.S_LCOL[2]);
            KZConvert.ToDB(row, "S_CSYM3", this.S_CSYM[2]);
            KZConvert.ToDB(row, "S_CCOL3", this.S_CCOL[2]);
            KZConvert.ToDB(row, "S_RSYM3", this.S_RSYM[2]);
            KZConvert.ToDB(row, "S_RCOL3", this.S_RCOL[2]);
            KZConvert.ToDB(row, "S_SETUP_E", this.S_SETUP_E);
            KZConvert.ToDB(row, "S_SETUP_I", this.S_SETUP_I);
            KZConvert.ToDB(row, "S_SETUP_A", this.S_SETUP_A);
            KZConvert.ToDB(row, "S_DU", this.S_DU);
            KZConvert.ToDB(row, "S_TIDY_A", this.S_TIDY_A);
            KZConvert.ToDB(row, "S_TIDY_I", this.S_TIDY_I);
            KZConvert.ToDB(row, "S_TIDY_E", this.S_TIDY_E);
            KZConvert.ToDB(row, "S_WPN", this.S_WPN);
            KZConvert.ToDB(row, "S_RDU", this.S_RDU);
            KZConvert.ToDB(row, "S_CDU", this.S_CDU);
            KZConvert.ToDB(row, "S_PC", this.S_PC);
            KZConvert.ToDB(row, "S_CQTY", this.S_CQTY);
            KZConvert.ToDB(row, "S_QTY", this.S_QTY);
            KZConvert.ToDB(row, "S_CAPACITYPerUNIT", this.S_CAPACITYPerUNIT);
            KZConvert.ToDB(row, "S_NO_ANALYSE", this.S_NO_ANALYSE);
            KZConvert.ToDB(row, "S_LATEST", this.S_LATEST);
            KZConvert.ToDB(row, "S_TFLOAT", this.S_TFLOAT);
            KZConvert.ToDB(row, "S_NOTE1", this.S_NOTE[0]);
            KZConvert.ToDB(row, "S_NOTE2", this.S_NOTE[1]);
            KZConvert.ToDB(row, "S_NOTE3", this.S_NOTE[2]);
            KZConvert.ToDB(row, "S_NOTE4", this.S_NOTE[3]);
            KZConvert.ToDB(row, "S_NOTE5", this.S_NOTE[4]);
            KZConvert.ToDB(row, "S_NOTE6", this.S_NOTE[5]);
            KZConvert.ToDB(row, "S_NOTE7", this.S_NOTE[6]);
            KZConvert.ToDB(row, "S_NOTE8", this.S_NOTE[7]);
            KZConvert.ToDB(row, "S_NOTE9", this.S_NOTE[8]);
            KZConvert.ToDB(row, "S_NOTE10", this.S_NOTE[9]);
            KZConvert.ToDB(row, "S_NOTE11", this.S_NOTE[10]);
            KZConvert.ToDB(row, "S_NOTE12", this.S_NOTE[11]);
            KZConvert.ToDB(row, "S_NOTE13", this.S_NOTE[12]);
            KZConvert.ToDB(row, "S_NOTE14", this.S_NOTE[13]);
            KZConvert.ToDB(row, "S_NOTE15", this.S_NOTE[14]);
            KZConvert.ToDB(row, "S_NOTE16", this.S_NOTE[15]);
            KZConvert.ToDB(row, "S_NOTE17", this.S_NOTE[16]);
            KZConvert.ToDB(row, "S_NOTE18", this.S_NOTE[17]);
            KZConvert.ToDB(row, "S_NOTE19", this.S_NOTE[18]);
            KZConvert.ToDB(row, "S_NOTE20", this.S_NOTE[19]);
            KZConvert.ToDB(row, "S_PRIVATE", this.S_PRIVATE);
            KZConvert.ToDB(row, "READONLY_FIELDS", this.READONLY_FIELDS);
            KZConvert.ToDB(row, "S_PRIVATE2", this.S_PRIVATE2);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME1", this.S_URL_DISPLAY_NAME[0]);
            KZConvert.ToDB(row, "S_URL_URL1", this.S_URL_URL[0]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME2", this.S_URL_DISPLAY_NAME[1]);
            KZConvert.ToDB(row, "S_URL_URL2", this.S_URL_URL[1]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME3", this.S_URL_DISPLAY_NAME[2]);
            KZConvert.ToDB(row, "S_URL_URL3", this.S_URL_URL[2]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME4", this.S_URL_DISPLAY_NAME[3]);
            KZConvert.ToDB(row, "S_URL_URL4", this.S_URL_URL[3]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME5", this.S_URL_DISPLAY_NAME[4]);
            KZConvert.ToDB(row, "S_URL_URL5", this.S_URL_URL[4]);
            KZConvert.ToDB(row, "S_TEXT_ALIGN", this.S_TEXT_ALIGN);
        }

		/// <summary>
		/// Shortcut for fields that are not dates. Every call through this overload in
		/// GetFieldString passes a non-DateTime field, so the fixed date flags here (non-Japanese,
		/// no time, 24:00 on, no weekday) would only matter if a DateTime were passed.
		/// </summary>
		private string _GetFieldString(object field)
		{
			return(_GetFieldString(field,false,false,true,false));
		}

		/// <summary>
		/// フィールドを表・編集用の文字列にして返して欲しいので作りました。ただ、StringでdataRowにカラムの情報を聞くと、
		/// 幾らでも細かいことに気を付けないと、いけなくなりそうなので、却下。
		/// </summary>
		private string _GetFieldString(object field, bool bTypeOfDateTimeJapanese, bool bIncludeHourMinutes, bool bUse2400, bool bIncludeDayOfWeek)
		{
			// Null gives an empty string, which covers unset strings such as S_DES and the note
			// and URL entries. Boxed value types never reach this branch.
			if ( field == null )
			{
				return("");
			}
			else if ( field.GetType() == typeof(DateTime) )
			{
				// The Japanese style builds a formatter from new DateTimeFormatInfo(), which is
				// culture-independent, and replaces only the abbreviated day names. As a result,
				// (ddd) prints a kanji weekday, listed Sunday first to match DayOfWeek order.
				if ( bTypeOfDateTimeJapanese )
				{
					// The format object is created per call and changed only locally, so the
					// replaced day names affect this call's output alone.
					System.Globalization.DateTimeFormatInfo dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
					string[] dayOfWeek = {"日","月","火","水","木","金","土"};
					dateTimeFormat.AbbreviatedDayNames = dayOfWeek;
					if (bUse2400)
					{
						// With bUse2400, a time whose hour and minute are both 0 is shown as 24:00
						// of the previous day; seconds are not checked. An end at 00:00 on day 10
						// becomes day 9 24:00, or just day 9 when hours are left out. Callers must
						// not reach this with DateTime.MinValue, the default for S_ES and S_EF,
						// because subtracting a day from it throws ArgumentOutOfRangeException.
						if (((DateTime)field).Hour == 0 && ((DateTime)field).Minute == 0)
						{
							DateTime lastDay = ((DateTime)field).Subtract(TimeSpan.FromDays(1));
							if (bIncludeHourMinutes)
							{
								if (bIncludeDayOfWeek)
								{
									// The digits in 24:00 are copied as-is, and only the colon is
									// a separator taken from dateTimeFormat, so the hour of
									// lastDay plays no part.
									return(lastDay.ToString("yyyy/MM/dd(ddd) 24:00", dateTimeFormat));
								}
								else
								{
									return(lastDay.ToString("yyyy/MM/dd 24:00", dateTimeFormat));
								}
							}
							else
							{
								if (bIncludeDayOfWeek)
								{
									return(lastDay.ToString("yyyy/MM/dd(ddd)", dateTimeFormat));
								}
								else
								{
									return(lastDay.ToString("yyyy/MM/dd", dateTimeFormat));
								}
							}
						}
					}
					// Reached when bUse2400 is off or the time is not midnight; the value is shown
					// unchanged.
					if ( bIncludeHourMinutes )
					{
						if ( bIncludeDayOfWeek )
						{
							return(((DateTime)field).ToString("yyyy/MM/dd(ddd) HH:mm", dateTimeFormat));
						}
						else
						{
							return(((DateTime)field).ToString("yyyy/MM/dd HH:mm", dateTimeFormat));
						}
					}
					else
					{
						if ( bIncludeDayOfWeek )
						{
							return(((DateTime)field).ToString("yyyy/MM/dd(ddd)", dateTimeFormat));
						}
						else
						{
							return(((DateTime)field).ToString("yyyy/MM/dd", dateTimeFormat));
						}
					}
				}
				else
				{
					// The non-Japanese style uses the invariant culture, so MMM prints an English
					// three-letter month and ddd an English weekday abbreviation.
					if (bUse2400)
					{
						// Same midnight-to-24:00 rule as the Japanese branch above, including the
						// day subtraction.
						if (((DateTime)field).Hour == 0 && ((DateTime)field).Minute == 0)
						{
							DateTime lastDay = ((DateTime)field).Subtract(TimeSpan.FromDays(1));
							if (bIncludeHourMinutes)
							{
								if (bIncludeDayOfWeek)
								{
									return(lastDay.ToString("dd-MMM-yyyy(ddd) 24:00",System.Globalization.DateTimeFormatInfo.InvariantInfo));
								}
								else
								{
									return(lastDay.ToString("dd-MMM-yyyy 24:00",System.Globalization.DateTimeFormatInfo.InvariantInfo));
								}
							}
							else
							{
								if (bIncludeDayOfWeek)
								{
									return(lastDay.ToString("dd-MMM-yyyy(ddd)",System.Globalization.DateTimeFormatInfo.InvariantInfo));
								}
								else
								{
									return(lastDay.ToString("dd-MMM-yyyy",System.Globalization.DateTimeFormatInfo.InvariantInfo));
								}
							}
						}
					}
					// Covers times that are not midnight and the case where bUse2400 is off; the
					// value prints unchanged in the invariant format.
					if ( bIncludeHourMinutes )
					{
						if ( bIncludeDayOfWeek )
						{
							return(((DateTime)field).ToString("dd-MMM-yyyy(ddd) HH:mm",System.Globalization.DateTimeFormatInfo.InvariantInfo));
						}
						else
						{
							return(((DateTime)field).ToString("dd-MMM-yyyy HH:mm",System.Globalization.DateTimeFormatInfo.InvariantInfo));
						}
					}
					else
					{
						if ( bIncludeDayOfWeek )
						{
							return(((DateTime)field).ToString("dd-MMM-yyyy(ddd)",System.Globalization.DateTimeFormatInfo.InvariantInfo));
						}
						else
						{
							return(((DateTime)field).ToString("dd-MMM-yyyy",System.Globalization.DateTimeFormatInfo.InvariantInfo));
						}
					}
				}
			}
			else
			{
				// Any other value uses its own ToString, so the text for UPString, KZInt32 and
				// KZDouble is whatever those types produce.
				return(field.ToString());
			}
		}

		/// <summary>
		/// Default display: non-Japanese, with hours and minutes, no 24:00 rule and no weekday, so
		/// a date field prints in the dd-MMM-yyyy HH:mm pattern.
		/// </summary>
		public string GetFieldString(string szFieldName)
		{
			return(GetFieldString(szFieldName,false,true,false,false));
		}

		/// <summary>
		/// Maps a column name used by ConvertTo and ConvertFrom to the matching field and formats
		/// it. The comparison is exact and case-sensitive. When bIncludeHourMinutes is false,
		/// bUse2400 is forced on, so a date-only end time at midnight is shown one day earlier.
		/// </summary>
		public string GetFieldString(string szFieldName, bool bTypeOfDateTimeJapanese, bool bIncludeHourMinutes, bool bUse2400, bool bIncludeDayOfWeek)
		{
			if ( bIncludeHourMinutes == false )
			{
				bUse2400 = true;
			}
			if ( szFieldName == "S_STORED_OBJID" )
			{
				return(this._GetFieldString(this.S_STORED_OBJID));
			}
			else if ( szFieldName == "S_STATUS" )
			{
				return(this._GetFieldString(this.S_STATUS));
			}
			else if ( szFieldName == "S_HOMETREEID" )
			{
				return(this._GetFieldString(this.S_HOMETREEID));
			}
			else if ( szFieldName == "S_CODE" )
			{
				return(this._GetFieldString(this.S_CODE));
			}
			else if ( szFieldName == "S_DES" )
			{
				return(this._GetFieldString(this.S_DES));
			}
			else if ( szFieldName == "S_ES1" )
			{
				// Start times pass false for bUse2400 whatever the caller asked, so a start at
				// midnight stays on its own day.
				return(this._GetFieldString(this.S_ES[0],bTypeOfDateTimeJapanese,bIncludeHourMinutes,false,bIncludeDayOfWeek));
			}
			else if ( szFieldName == "S_EF1" )
			{
				// End times follow bUse2400, which is always true here when hours are excluded,
				// because of the override at the top.
				return(this._GetFieldString(this.S_EF[0],bTypeOfDateTimeJapanese,bIncludeHourMinutes,bUse2400,bIncludeDayOfWeek));
			}
			else if ( szFieldName == "S_ES2" )
			{
				return(this._GetFieldString(this.S_ES[1],bTypeOfDateTimeJapanese,bIncludeHourMinutes,false,bIncludeDayOfWeek));
			}
			else if ( szFieldName == "S_EF2" )
			{
				return(this._GetFieldString(this.S_EF[1],bTypeOfDateTimeJapanese,bIncludeHourMinutes,bUse2400,bIncludeDayOfWeek));
			}
			else if ( szFieldName == "S_ES3" )
			{
				return(this._GetFieldString(this.S_ES[2],bTypeOfDateTimeJapanese,bIncludeHourMinutes,false,bIncludeDayOfWeek));
			}
			else if ( szFieldName == "S_EF3" )
			{
				return(this._GetFieldString(this.S_EF[2],bTypeOfDateTimeJapanese,bIncludeHourMinutes,bUse2400,bIncludeDayOfWeek));
			}
			else if ( szFieldName == "S_LSYM1" )
			{
				// Symbols, colours and the other numeric fields use the one-argument overload,
				// whose date flags never apply to them.
				return(this._GetFieldString(this.S_LSYM[0]));
			}
			else if ( szFieldName == "S_LCOL1" )
			{
				return(this._GetFieldString(this.S_LCOL[0]));
			}
			else if ( szFieldName == "S_CSYM1" )
			{
				return(this._GetFieldString(this.S_CSYM[0]));
			}
			else if ( szFieldName == "S_CCOL1" )
			{
				return(this._GetFieldString(this.S_CCOL[0]));
			}
			else if ( szFieldName == "S_RSYM1" )
			{
				return(this._GetFieldString(this.S_RSYM[0]));
			}
			else if ( szFieldName == "S_RCOL1" )
			{
				return(this._GetFieldString(this.S_RCOL[0]));
			}
			else if ( szFieldName == "S_LSYM2" )
			{
				return(this._GetFieldString(this.S_LSYM[1]));
			}
			else if ( szFieldName == "S_LCOL2" )
			{
				return(this._GetFieldString(this.S_LCOL[1]));
			}
			else if ( szFieldName == "S_CSYM2" )
			{
				return(this._GetFieldString(this.S_CSYM[1]));
			}
			else if ( szFieldName == "S_CCOL2" )
			{
				return(this._GetFieldString(this.S_CCOL[1]));
			}
			else if ( szFieldName == "S_RSYM2" )
			{
				return(this._GetFieldString(this.S_RSYM[1]));
			}
			else if ( szFieldName == "S_RCOL2" )
			{
				return(this._GetFieldString(this.S_RCOL[1]));
			}
			else if ( szFieldName == "S_LSYM3" )
			{
				return(this._GetFieldString(this.S_LSYM[2]));
			}
			else if ( szFieldName == "S_LCOL3" )
			{
				return(this._GetFieldString(this.S_LCOL[2]));
			}
			else if ( szFieldName == "S_CSYM3" )
			{
				return(this._GetFieldString(this.S_CSYM[2]));
			}
			else if ( szFieldName == "S_CCOL3" )
			{
				return(this._GetFieldString(this.S_CCOL[2]));
			}
			else if ( szFieldName == "S_RSYM3" )
			{
				return(this._GetFieldString(this.S_RSYM[2]));
			}
			else if ( szFieldName == "S_RCOL3" )
			{
				return(this._GetFieldString(this.S_RCOL[2]));
			}
			else if ( szFieldName == "S_SETUP_E" )
			{
				return(this._GetFieldString(this.S_SETUP_E));
			}
			else if ( szFieldName == "S_SETUP_I" )
			{
				return(this._GetFieldString(this.S_SETUP_I));
			}
			else if ( szFieldName == "S_SETUP_A" )
			{
				return(this._GetFieldString(this.S_SETUP_A));
			}
			else if ( szFieldName == "S_DU" )
			{
				return(this._GetFieldString(this.S_DU));
			}
			else if ( szFieldName == "S_TIDY_A" )
			{
				return(this._GetFieldString(this.S_TIDY_A));
			}
			else if ( szFieldName == "S_TIDY_I" )
			{
				return(this._GetFieldString(this.S_TIDY_I));
			}
			else if ( szFieldName == "S_TIDY_E" )
			{
				return(this._GetFieldString(this.S_TIDY_E));
			}
			else if ( szFieldName == "S_WPN" )
			{
				return(this._GetFieldString(this.S_WPN));
			}
			else if ( szFieldName == "S_RDU" )
			{
				return(this._GetFieldString(this.S_RDU));
			}
			else if ( szFieldName == "S_CDU" )
			{
				return(this._GetFieldString(this.S_CDU));
			}
			else if ( szFieldName == "S_PC" )
			{
				return(this._GetFieldString(this.S_PC));
			}
			else if ( szFieldName == "S_CQTY" )
			{
				return(this._GetFieldString(this.S_CQTY));
			}
			else if ( szFieldName == "S_QTY" )
			{
				return(this._GetFieldString(this.S_QTY));
			}
			else if ( szFieldName == "S_CAPACITYPerUNIT" )
			{
				return(this._GetFieldString(this.S_CAPACITYPerUNIT));
			}
			else if ( szFieldName == "S_NO_ANALYSE" )
			{
				return(this._GetFieldString(this.S_NO_ANALYSE));
			}
			else if ( szFieldName == "S_LATEST" )
			{
				return(this._GetFieldString(this.S_LATEST));
			}
			else if ( szFieldName == "S_TFLOAT" )
			{
				return(this._GetFieldString(this.S_TFLOAT));
			}
			else if ( szFieldName == "S_NOTE1" )
			{
				// Note and URL entries can be null and come back as empty strings.
				return(this._GetFieldString(this.S_NOTE[0]));
			}
			else if ( szFieldName == "S_NOTE2" )
			{
				return(this._GetFieldString(this.S_NOTE[1]));
			}
			else if ( szFieldName == "S_NOTE3" )
			{
				return(this._GetFieldString(this.S_NOTE[2]));
			}
			else if ( szFieldName == "S_NOTE4" )
			{
				return(this._GetFieldString(this.S_NOTE[3]));
			}
			else if ( szFieldName == "S_NOTE5" )
			{
				return(this._GetFieldString(this.S_NOTE[4]));
			}
			else if ( szFieldName == "S_NOTE6" )
			{
				return(this._GetFieldString(this.S_NOTE[5]));
			}
			else if ( szFieldName == "S_NOTE7" )
			{
				return(this._GetFieldString(this.S_NOTE[6]));
			}
			else if ( szFieldName == "S_NOTE8" )
			{
				return(this._GetFieldString(this.S_NOTE[7]));
			}
			else if ( szFieldName == "S_NOTE9" )
			{
				return(this._GetFieldString(this.S_NOTE[8]));
			}
			else if ( szFieldName == "S_NOTE10" )
			{
				return(this._GetFieldString(this.S_NOTE[9]));
			}
			else if ( szFieldName == "S_NOTE11" )
			{
				return(this._GetFieldString(this.S_NOTE[10]));
			}
			else if ( szFieldName == "S_NOTE12" )
			{
				return(this._GetFieldString(this.S_NOTE[11]));
			}
			else if ( szFieldName == "S_NOTE13" )
			{
				return(this._GetFieldString(this.S_NOTE[12]));
			}
			else if ( szFieldName == "S_NOTE14" )
			{
				return(this._GetFieldString(this.S_NOTE[13]));
			}
			else if ( szFieldName == "S_NOTE15" )
			{
				return(this._GetFieldString(this.S_NOTE[14]));
			}
			else if ( szFieldName == "S_NOTE16" )
			{
				return(this._GetFieldString(this.S_NOTE[15]));
			}
			else if ( szFieldName == "S_NOTE17" )
			{
				return(this._GetFieldString(this.S_NOTE[16]));
			}
			else if ( szFieldName == "S_NOTE18" )
			{
				return(this._GetFieldString(this.S_NOTE[17]));
			}
			else if ( szFieldName == "S_NOTE19" )
			{
				return(this._GetFieldString(this.S_NOTE[18]));
			}
			else if ( szFieldName == "S_NOTE20" )
			{
				return(this._GetFieldString(this.S_NOTE[19]));
			}
			else if ( szFieldName == "S_PRIVATE" )
			{
				return(this._GetFieldString(this.S_PRIVATE));
			}
			else if ( szFieldName == "READONLY_FIELDS" )
			{
				return(this._GetFieldString(this.READONLY_FIELDS));
			}
			else if ( szFieldName == "S_PRIVATE2" )
			{
				return(this._GetFieldString(this.S_PRIVATE2));
			}
			else if ( szFieldName == "S_URL_DISPLAY_NAME1" )
			{
				return(this._GetFieldString(this.S_URL_DISPLAY_NAME[0]));
			}
			else if ( szFieldName == "S_URL_URL1" )
			{
				return(this._GetFieldString(this.S_URL_URL[0]));
			}
			else if ( szFieldName == "S_URL_DISPLAY_NAME2" )
			{
				return(this._GetFieldString(this.S_URL_DISPLAY_NAME[1]));
			}
			else if ( szFieldName == "S_URL_URL2" )
			{
				return(this._GetFieldString(this.S_URL_URL[1]));
			}
			else if ( szFieldName == "S_URL_DISPLAY_NAME3" )
			{
				return(this._GetFieldString(this.S_URL_DISPLAY_NAME[2]));
			}
			else if ( szFieldName == "S_URL_URL3" )
			{
				return(this._GetFieldString(this.S_URL_URL[2]));
			}
			else if ( szFieldName == "S_URL_DISPLAY_NAME4" )
			{
				return(this._GetFieldString(this.S_URL_DISPLAY_NAME[3]));
			}
			else if ( szFieldName == "S_URL_URL4" )
			{
				return(this._GetFieldString(this.S_URL_URL[3]));
			}
			else if ( szFieldName == "S_URL_DISPLAY_NAME5" )
			{
				return(this._GetFieldString(this.S_URL_DISPLAY_NAME[4]));
			}
			else if ( szFieldName == "S_URL_URL5" )
			{
				return(this._GetFieldString(this.S_URL_URL[4]));
			}
			else if ( szFieldName == "S_TEXT_ALIGN" )
			{
				return(this._GetFieldString(this.S_TEXT_ALIGN));
			}
			// Any name not matched above yields an empty string rather than an error.
			return("");
		}

        /// <summary>
        /// データテーブルの対応する行からこのオブジェクトに転送する
        /// </summary>
        /// <param name="row">ActivityBarに対応したデータテーブルの行</param>
        /// <param name="mapOBJIDToActivityBar">ActivityBarの索引</param>
        /// <param name="mapOBJIDToResourceBar">ResourceBarの索引</param>
        /// <returns>転送に成功したらtrueを返還する</returns>
        public override bool ConvertFrom(DataRow row, Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar, Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar)
        {
            /// !!! ConvertFrom で m_arrayResourceBars や m_arrayConstraints は絶対に使わないで下さい !!!

            KZConvert.To(out this.S_STORED_OBJID, row["S_STORED_OBJID"]);
            /// 当初、日付データが5.0のファイルライブラリから読み込む時に、"System.DBNull"の例外が出ていたが、OBJIDの
            /// 有効性をはじけば、それでクリア。
            if ( this.S_STORED_OBJID == null || this.S_STORED_OBJID.Length==0 )
            {
                /// OBJIDの有効性のない場合終了。
                return (false);
            }
            // The remaining columns are read only after a non-empty OBJID has been found. If a
            // column is missing, the DataRow indexer throws and the bar is left partly overwritten
            // and unregistered. Reads into array elements need the arrays created by
            // SetDefaultValues.
            KZConvert.To(out this.S_STATUS, row["S_STATUS"]);
            KZConvert.To(out this.S_HOMETREEID, row["S_HOMETREEID"]);
            KZConvert.To(out this.S_CODE, row["S_CODE"]);
            KZConvert.To(out this.S_DES, row["S_DES"]);
            KZConvert.To(out this.S_ES[0], row["S_ES1"]);
            KZConvert.To(out this.S_EF[0], row["S_EF1"]);
            KZConvert.To(out this.S_ES[1], row["S_ES2"]);
            KZConvert.To(out this.S_EF[1], row["S_EF2"]);
            KZConvert.To(out this.S_ES[2], row["S_ES3"]);
            KZConvert.To(out this.S_EF[2], row["S_EF3"]);
            KZConvert.To(out this.S_LSYM[0], row["S_LSYM1"]);
            KZConvert.To(out this.S_LCOL[0], row["S_LCOL1"]);
            KZConvert.To(out this.S_CSYM[0], row["S_CSYM1"]);
            KZConvert.To(out this.S_CCOL[0], row["S_CCOL1"]);
            KZConvert.To(out this.S_RSYM[0], row["S_RSYM1"]);
            KZConvert.To(out this.S_RCOL[0], row["S_RCOL1"]);
            KZConvert.To(out this.S_LSYM[1], row["S_LSYM2"]);
            KZConvert.To(out this.S_LCOL[1], row["S_LCOL2"]);
            KZConvert.To(out this.S_CSYM[1], row["S_CSYM2"]);
            KZConvert.To(out this.S_CCOL[1], row["S_CCOL2"]);
            KZConvert.To(out this.S_RSYM[1], row["S_RSYM2"]);
            KZConvert.To(out this.S_RCOL[1], row["S_RCOL2"]);
            KZConvert.To(out this.S_LSYM[2], row["S_LSYM3"]);
            KZConvert.To(out this.S_LCOL[2], row["S_LCOL3"]);
            KZConvert.To(out this.S_CSYM[2], row["S_CSYM3"]);
            KZConvert.To(out this.S_CCOL[2], row["S_CCOL3"]);
            KZConvert.To(out this.S_RSYM[2], row["S_RSYM3"]);
            KZConvert.To(out this.S_RCOL[2], row["S_RCOL3"]);
            KZConvert.To(out this.S_SETUP_E, row["S_SETUP_E"]);
            KZConvert.To(out this.S_SETUP_I, row["S_SETUP_I"]);
            KZConvert.To(out this.S_SETUP_A, row["S_SETUP_A"]);
            KZConvert.To(out this.S_DU, row["S_DU"]);
            KZConvert.To(out this.S_TIDY_A, row["S_TIDY_A"]);
            KZConvert.To(out this.S_TIDY_I, row["S_TIDY_I"]);
            KZConvert.To(out this.S_TIDY_E, row["S_TIDY_E"]);
            KZConvert.To(out this.S_WPN, row["S_WPN"]);
            KZConvert.To(out this.S_RDU, row["S_RDU"]);
            KZConvert.To(out this.S_CDU, row["S_CDU"]);
            KZConvert.To(out this.S_PC, row["S_PC"]);
            KZConvert.To(out this.S_CQTY, row["S_CQTY"]);
            KZConvert.To(out this.S_QTY, row["S_QTY"]);
            KZConvert.To(out this.S_CAPACITYPerUNIT, row["S_CAPACITYPerUNIT"]);
            KZConvert.To(out this.S_NO_ANALYSE, row["S_NO_ANALYSE"]);
            KZConvert.To(out this.S_LATEST, row["S_LATEST"]);
            KZConvert.To(out this.S_TFLOAT, row["S_TFLOAT"]);
            KZConvert.To(out this.S_NOTE[0], row["S_NOTE1"]);
            KZConvert.To(out this.S_NOTE[1], row["S_NOTE2"]);
            KZConvert.To(out this.S_NOTE[2], row["S_NOTE3"]);
            KZConvert.To(out this.S_NOTE[3], row["S_NOTE4"]);
            KZConvert.To(out this.S_NOTE[4], row["S_NOTE5"]);
            KZConvert.To(out this.S_NOTE[5], row["S_NOTE6"]);
            KZConvert.To(out this.S_NOTE[6], row["S_NOTE7"]);
            KZConvert.To(out this.S_NOTE[7], row["S_NOTE8"]);
            KZConvert.To(out this.S_NOTE[8], row["S_NOTE9"]);
            KZConvert.To(out this.S_NOTE[9], row["S_NOTE10"]);
            KZConvert.To(out this.S_NOTE[10], row["S_NOTE11"]);
            KZConvert.To(out this.S_NOTE[11], row["S_NOTE12"]);
            KZConvert.To(out this.S_NOTE[12], row["S_NOTE13"]);
            KZConvert.To(out this.S_NOTE[13], row["S_NOTE14"]);
            KZConvert.To(out this.S_NOTE[14], row["S_NOTE15"]);
            KZConvert.To(out this.S_NOTE[15], row["S_NOTE16"]);
            KZConvert.To(out this.S_NOTE[16], row["S_NOTE17"]);
            KZConvert.To(out this.S_NOTE[17], row["S_NOTE18"]);
            KZConvert.To(out this.S_NOTE[18], row["S_NOTE19"]);
            KZConvert.To(out this.S_NOTE[19], row["S_NOTE20"]);
            KZConvert.To(out this.S_PRIVATE, row["S_PRIVATE"]);
            KZConvert.To(out this.READONLY_FIELDS, row["READONLY_FIELDS"]);
            KZConvert.To(out this.S_PRIVATE2, row["S_PRIVATE2"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[0], row["S_URL_DISPLAY_NAME1"]);
            KZConvert.To(out this.S_URL_URL[0], row["S_URL_URL1"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[1], row["S_URL_DISPLAY_NAME2"]);
            KZConvert.To(out this.S_URL_URL[1], row["S_URL_URL2"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[2], row["S_URL_DISPLAY_NAME3"]);
            KZConvert.To(out this.S_URL_URL[2], row["S_URL_URL3"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[3], row["S_URL_DISPLAY_NAME4"]);
            KZConvert.To(out this.S_URL_URL[3], row["S_URL_URL4"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[4], row["S_URL_DISPLAY_NAME5"]);
            KZConvert.To(out this.S_URL_URL[4], row["S_URL_URL5"]);
            KZConvert.To(out this.S_TEXT_ALIGN, row["S_TEXT_ALIGN"]);

            if ( this.S_STORED_OBJID == null || this.S_STORED_OBJID.Length == 0 )
            {
                // OBJIDの有効性のない場合は以下の登録を行わず、Skipの意味で、戻り値にfalseを返す。
                return(false);
            }

            /// ネイチャーでOBJIDの重複をキーにしている場合にそのままだと落ちて困ります。
            /// 索引にOBJIDを追加できない場合は異常終了する。
            if ( mapOBJIDToActivityBar.ContainsKey(this.S_STORED_OBJID) )
            {
                // An OBJID already indexed as an activity makes the method return false without
                // adding this bar, although its fields have already been overwritten from the row.
                return(false);
            }
            // An OBJID already used by a resource bar is also rejected, so this method never lets
            // an activity and a resource bar share a key.
            if ( mapOBJIDToResourceBar.ContainsKey(this.S_STORED_OBJID) )
            {
                return(false);
            }

            // Registration is the last step, so only a bar that passed every check enters the
            // index. Dictionary.Add would throw on a duplicate key, which the ContainsKey checks
            // above prevent.
            mapOBJIDToActivityBar.Add(this.S_STORED_OBJID, this);
            return(true);
        }

        /// <summary>
        /// operator=（代入演算子）と制約情報以外は同じ。file id 6660
        /// </summary>
        /// <param name="barSrc">元のActivityBar</param>
        /// <returns>コピー後のActivityBarへの参照</returns>
        public static ActivityBar NewCopyExceptReferenceToConstraints(ActivityBar barSrc)
        {
            // Starts from a copy whose fields and resource bars are duplicated but which has no
            // tree links and no constraints.
            ActivityBar barDst = NewCopyExceptReferenceToConstraintsAndTreeNodes(barSrc);
            
            /// ツリーとのリレーション情報もコピーを行う
            for ( int i = 0; i < barSrc.m_TreeNodes.Length; i++ )
            {
                // Copies references only, so both bars point at the same TreeNode objects. Both
                // arrays have eight slots from the field initializer, and the copied links are not
                // checked here; GetTreeNode applies the rules when a slot is read.
                barDst.m_TreeNodes[i] = barSrc.m_TreeNodes[i];
            }

            return (barDst);
        }

        /// <summary>
        /// operator=（代入演算子）と制約情報とリレーション情報以外は同じ。file id 6660
        /// </summary>
        /// <param name="barSrc">元のActivityBar</param>
        /// <returns>コピー後のActivityBarへの参照</returns>
        public static ActivityBar NewCopyExceptReferenceToConstraintsAndTreeNodes(ActivityBar barSrc)
        {
            // The constructor runs SetDefaultValues, so the copy gets its own arrays, an empty
            // constraint list, an empty resource list and no Document. S_STORED_OBJID is not
            // copied and keeps the UPString created by SetDefaultValues.
            ActivityBar barDst = new ActivityBar();

            int i;

            ///
            /// メンバ変数のコピー
            ///
            barDst.S_STATUS = barSrc.S_STATUS;
            barDst.S_HOMETREEID = barSrc.S_HOMETREEID;
            barDst.S_CODE = barSrc.S_CODE;
            barDst.S_DES = barSrc.S_DES;
            // Copies element by element into the copy's own arrays, so later element edits on one
            // bar do not show in the other. The bound 3 matches the lengths set by
            // SetDefaultValues.
            for ( i = 0; i < 3; i++ )
            {
                barDst.S_ES[i] = barSrc.S_ES[i];
                barDst.S_EF[i] = barSrc.S_EF[i];
                barDst.S_LSYM[i] = barSrc.S_LSYM[i];
                barDst.S_LCOL[i] = barSrc.S_LCOL[i];
                barDst.S_CSYM[i] = barSrc.S_CSYM[i];
                barDst.S_CCOL[i] = barSrc.S_CCOL[i];
                barDst.S_RSYM[i] = barSrc.S_RSYM[i];
                barDst.S_RCOL[i] = barSrc.S_RCOL[i];
            }
            barDst.S_SETUP_E = barSrc.S_SETUP_E;
            barDst.S_SETUP_I = barSrc.S_SETUP_I;
            barDst.S_SETUP_A = barSrc.S_SETUP_A;
            barDst.S_DU = barSrc.S_DU;
            barDst.S_TIDY_A = barSrc.S_TIDY_A;
            barDst.S_TIDY_I = barSrc.S_TIDY_I;
            barDst.S_TIDY_E = barSrc.S_TIDY_E;
            barDst.S_WPN = barSrc.S_WPN;
            barDst.S_RDU = barSrc.S_RDU;
            barDst.S_CDU = barSrc.S_CDU;
            barDst.S_PC = barSrc.S_PC;
            barDst.S_CQTY = barSrc.S_CQTY;
            barDst.S_QTY = barSrc.S_QTY;
            barDst.S_CAPACITYPerUNIT = barSrc.S_CAPACITYPerUNIT;
            barDst.S_NO_ANALYSE = barSrc.S_NO_ANALYSE;
            barDst.S_LATEST = barSrc.S_LATEST;
            barDst.S_TFLOAT = barSrc.S_TFLOAT;
            // Twenty notes here and five URL pairs below, matching the lengths from
            // SetDefaultValues.
            for ( i = 0; i < 20; i++ )
            {
                barDst.S_NOTE[i] = barSrc.S_NOTE[i];
            }
            barDst.S_PRIVATE = barSrc.S_PRIVATE;
            barDst.READONLY_FIELDS = barSrc.READONLY_FIELDS;
            barDst.S_PRIVATE2 = barSrc.S_PRIVATE2;
            for ( i = 0; i < 5; i++ )
            {
                barDst.S_URL_DISPLAY_NAME[i] = barSrc.S_URL_DISPLAY_NAME[i];
                barDst.S_URL_URL[i] = barSrc.S_URL_URL[i];
            }
            barDst.S_TEXT_ALIGN = barSrc.S_TEXT_ALIGN;

            ///
            /// 資源情報のコピー
            ///
            for ( i = 0; i < barSrc.ResourceBars.Count; i++ )
            {
                // Each source resource bar gets a new ResourceBar owned by barDst.
                ResourceBar resourceBarDst;
                ResourceBar resourceBarSrc = barSrc.ResourceBars[i];

                // Index -1 always appends, so the copies keep the source order.
                resourceBarDst = barDst.InsertResourceBar(-1);

                // Only the fields listed here are copied; any other ResourceBar fields keep the
                // values the constructor gave them.
                resourceBarDst.S_RES_CODE = resourceBarSrc.S_RES_CODE;
                resourceBarDst.S_STATUS = resourceBarSrc.S_STATUS;
                resourceBarDst.S_PROTYPE = resourceBarSrc.S_PROTYPE;
                resourceBarDst.S_QTY = resourceBarSrc.S_QTY;
                resourceBarDst.S_LEADR = resourceBarSrc.S_LEADR;
                resourceBarDst.S_DUR = resourceBarSrc.S_DUR;
                resourceBarDst.S_EXTR = resourceBarSrc.S_EXTR;
                resourceBarDst.S_BORDER_ES = resourceBarSrc.S_BORDER_ES;
                resourceBarDst.S_BORDER_EF = resourceBarSrc.S_BORDER_EF;
                resourceBarDst.S_RESULT = resourceBarSrc.S_RESULT;
                resourceBarDst.S_PRIVATE = resourceBarSrc.S_PRIVATE;
                resourceBarDst.READONLY_FIELDS = resourceBarSrc.READONLY_FIELDS;
            }

            // The copy has as many resource bars as the source, so the same RESOURCE tree rules
            // apply to it once tree links are added.
            return (barDst);
        }
    }
}
