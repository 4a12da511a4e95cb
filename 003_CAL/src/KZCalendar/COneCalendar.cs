/*
 * Maps wall-clock ticks to accumulated work time and to a working-day number, and back again. The
 * calendar is a sorted list of nodes: each starts at a day boundary and carries a day pattern that
 * holds until the next node. The list is built either from rules (Creation_AddRecord repeatedly,
 * then Creation_Complete) or by SetDayPattern edits, and FinishOperation must have run before any
 * lookup because it merges equal neighbours and fills the running workticks and sequentialday
 * totals the conversions read. Patterns the dictionary treats as equal are kept as one instance,
 * so nodes can be compared by reference. Defining TRACE keeps the Trace calls in DebugWriteLine
 * compiled.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace KZCalendar
{

    //캘린더 
    public class COneCalendar
    {
        //for creation
        struct _RECORD : IComparable
        {
            /// <summary>
            /// Pair number shared by the start and finish entries of one rule or one weekly day. It
            /// is taken from m_records.Count before the pair is added, so each pair gets its own id
            /// even when two pairs have identical content.
            /// </summary>
            public long id;
            /// <summary>
            /// Day-start tick at which this entry takes effect; a finish entry sits one day after
            /// the last covered day.
            /// </summary>
            public long date0000;
            public bool bFalseStart_TrueFinish;
            public bool bFalseWork_TrueRest;
            /// <summary>
            /// Time-of-day bounds in the units CalConvert.StringToTime1440 yields;
            /// Creation_AddRecord turns a negative timeTo into 1440.
            /// </summary>
            public int timeFrom;
            public int timeTo;

            public _RECORD(long _id, long _date0000, bool _bStartFinish, bool _bWorkRest, int _timeFrom, int _timeTo)
            {
                id = _id;
                date0000 = _date0000;
                bFalseStart_TrueFinish = _bStartFinish;
                bFalseWork_TrueRest = _bWorkRest;
                timeFrom = _timeFrom;
                timeTo = _timeTo;
            }
            #region IComparable 멤버

            /// <summary>
            /// Orders by date, then timeFrom, then timeTo, then start before finish, then work
            /// before rest, then id, so Sort groups every entry of one date together. Returns 0
            /// only when all of these fields match.
            /// </summary>
            public int CompareTo(object obj)
            {
                _RECORD r2 = (_RECORD)obj;

                //iterate 대소 관계
                if (this.date0000 != r2.date0000)
                {
                    if (this.date0000 > r2.date0000)
                        return 1;
                    else
                        return -1;
                }

                if (this.timeFrom != r2.timeFrom)
                {
                    if (this.timeFrom > r2.timeFrom)
                        return 1;
                    else
                        return -1;
                }

                if (this.timeTo != r2.timeTo)
                {
                    if (this.timeTo > r2.timeTo)
                        return 1;
                    else
                        return -1;
                }

                //match
                if (this.bFalseStart_TrueFinish != r2.bFalseStart_TrueFinish)
                {
                    if (this.bFalseStart_TrueFinish == true)
                        return 1;
                    else
                        return -1;
                }
                if (this.bFalseWork_TrueRest != r2.bFalseWork_TrueRest)
                {
                    if (this.bFalseWork_TrueRest == true)
                        return 1;
                    else
                        return -1;
                }
                if (this.id != r2.id)
                {
                    if (this.id > r2.id)
                        return 1;
                    else
                        return -1;
                }
                return 0;
            }

            #endregion
        }
        /// <summary>
        /// Pending start/finish entries from Creation_AddRecord; null until the first add, and set
        /// back to null once Creation_Complete has turned them into nodes.
        /// </summary>
        List<_RECORD> m_records;

    
        /// <summary>
        /// One span of the calendar: every day from from0000 up to the next node's from0000 follows
        /// sharedptn, and workticks and sequentialday are the running totals at the span start,
        /// filled in by FinishOperation.
        /// </summary>
        public class _NODE
        {
            public long from0000;//TICKS
            public C1DayPattern sharedptn;
            public long workticks;//이 때 worktick는 정규화 되어 있다.  
            //period가 며칠이냐는 가정하지 않는다. 므로 다음 node로 넘어가면서 sequentialday index (윗날까지의 누적일자)를 연산해 주어야 한다.
            public long sequentialday;

            public _NODE()
            {
                from0000 = 0;
                sharedptn = null;
                workticks = 0;
                sequentialday = 0;
            }

            /// <summary>
            /// Takes the same sharedptn instance as ano, so the copy still points into the intern
            /// table.
            /// </summary>
            public _NODE(_NODE ano)
            {
                from0000 = ano.from0000;
                sharedptn = ano.sharedptn;
                workticks = ano.workticks;
                sequentialday = ano.sequentialday;
            }
        }
        /// <summary>
        /// Sorted by from0000 ascending; the binary searches in _GetFloorIndexFromTicks, WorkToTime
        /// and SequentialDayToTime depend on this order and on workticks and sequentialday growing
        /// along the list.
        /// </summary>
        public List<_NODE> m_nodes;
        /// <summary>
        /// Intern table holding each pattern as both key and value, so a lookup with an equal
        /// pattern yields the one stored instance; FinishOperation's reference comparison relies on
        /// nodes holding only these instances.
        /// </summary>
        Dictionary<C1DayPattern, C1DayPattern> m_sharedC1DayPattern;
        /// <summary>
        /// On a hit returns the stored instance; on a miss stores and returns a new C1DayPattern
        /// built from ptn, so the caller's own object never becomes the shared one.
        /// </summary>
        private C1DayPattern _GetSharedC1DayPattern(C1DayPattern ptn)
        {
            if (m_sharedC1DayPattern.ContainsKey(ptn))
                return m_sharedC1DayPattern[ptn];
            else
            {
                C1DayPattern newptn = new C1DayPattern(ptn);
                m_sharedC1DayPattern.Add(newptn, newptn);
                return newptn;
            }
        }
        public COneCalendar()
        {
            m_records = null;
            m_nodes = null;
            m_sharedC1DayPattern = new Dictionary<C1DayPattern, C1DayPattern>();
        }
        /// <summary>
        /// Returns to the no-node state, in which every conversion is the identity; the intern
        /// table is kept.
        /// </summary>
        public void Initialize()
        {
            m_records = null;
            m_nodes = null;
        }
        /// <summary>
        /// Parses both times with CalConvert.StringToTime1440 and forwards the dates as ticks to
        /// the numeric overload.
        /// </summary>
        public void Creation_AddRecord(System.DateTime dateFrom0000, System.DateTime dateUntil0000, string timeFrom, string timeTo, int dayOfWeek, bool bFalseWork_TrueRest)
        {
            long dateFrom0000ticks = dateFrom0000.Ticks;
            long dateUntil0000ticks = dateUntil0000.Ticks;
            int int_timeFrom = CalConvert.StringToTime1440(timeFrom);
            int int_timeTo = CalConvert.StringToTime1440(timeTo);

            this.Creation_AddRecord(dateFrom0000ticks, dateUntil0000ticks, int_timeFrom, int_timeTo, dayOfWeek, bFalseWork_TrueRest);
        }
        /// <summary>
        /// Turns one rule into start/finish entry pairs; nothing takes effect until
        /// Creation_Complete. Both dates are floored to the day, a negative timeFrom means 0 and a
        /// negative timeTo means 1440.
        /// </summary>
        public void Creation_AddRecord(long dateFrom0000, long dateUntil0000, int timeFrom, int timeTo, int dayOfWeek, bool bFalseWork_TrueRest)
        {
            if (m_records == null)
            {
                m_records = new List<_RECORD>();
            }
            dateFrom0000 = CalConvert.FloorDate(dateFrom0000);
            dateUntil0000 = CalConvert.FloorDate(dateUntil0000);

            if (timeFrom < 0) timeFrom = 0;
            if (timeTo < 0) timeTo = 1440;

            // A negative dayOfWeek gives one pair for the whole range, with the finish one day
            // after dateUntil0000 so the last date is included. Example: day 10 until day 12 gives
            // a start at day 10 and a finish at day 13.
            if (dayOfWeek < 0)
            {
                //매일
                int id = m_records.Count;
                m_records.Add(new _RECORD(id, dateFrom0000, false, bFalseWork_TrueRest, timeFrom, timeTo));
                m_records.Add(new _RECORD(id, (dateUntil0000 + TimeSpan.TicksPerDay), true, bFalseWork_TrueRest, timeFrom, timeTo));                
            }
            else
            {
                // Otherwise the first date becomes CalConvert.CeilDayOfWeek for dayOfWeek and a
                // one-day pair is made every seven days while the date is not past dateUntil0000;
                // if that first date is already past it, nothing is added.
                dateFrom0000 = CalConvert.CeilDayOfWeek(dateFrom0000, dayOfWeek);
                for (; dateFrom0000 <= dateUntil0000; dateFrom0000 += TimeSpan.TicksPerDay * 7)
                {
                    // Each week gets a new id because Count has grown by two since the previous
                    // pair.
                    int id = m_records.Count;
                    m_records.Add(new _RECORD(id, dateFrom0000, false, bFalseWork_TrueRest, timeFrom, timeTo));
                    m_records.Add(new _RECORD(id, dateFrom0000 + TimeSpan.TicksPerDay, true, bFalseWork_TrueRest, timeFrom, timeTo));
                }
            }
        }
        /// <summary>
        /// Sweeps the sorted entries date by date, keeping the set of rules active on that date,
        /// and emits one node per distinct date whose pattern combines every active rule.
        /// </summary>
        public void Creation_Complete()
        {
            //지렁이같은 연산임 
            m_nodes = null;
            // m_nodes was just cleared, so with no entries the calendar ends up with no nodes.
            if (m_records == null || m_records.Count == 0)
            {
                return;
            }
            m_records.Sort();
            m_nodes = new List<_NODE>();

            //add 쌍은 unique하게 생성해 주고 add를 remove하면 그 쌍을 지운다.
            Dictionary<long, _RECORD> checklist = new Dictionary<long, _RECORD>();
            _NODE curnode = null;
            for (int i = 0; i < m_records.Count; )
            {
                //같은 날짜에서 시작® 같은 시간에서 시작® 같은 시간에서 종료® 끝 의 순서대로 정렬되어 있다. 
                int iNext = i;
                // Gathers the entries of one date; the first time an id appears it becomes active
                // and the second time (its finish) it is removed, so a rule is active from its
                // start date up to, but not including, its finish date.
                for (; iNext < m_records.Count; iNext++)
                {
                    if (m_records[i].date0000 != m_records[iNext].date0000)
                        break;
                    else if (checklist.ContainsKey(m_records[iNext].id))
                        checklist.Remove(m_records[iNext].id);
                    else
                        checklist.Add(m_records[iNext].id, m_records[iNext]);
                }

                // A node is made even when the active set is empty, so a date where every rule has
                // ended starts a span with an empty pattern.
                curnode = new _NODE();
                curnode.from0000 = m_records[i].date0000;
                curnode.sharedptn = new C1DayPattern();
                foreach (_RECORD r in checklist.Values)
                {
                    curnode.sharedptn.Creation_AddRecord(r.timeFrom, r.timeTo, r.bFalseWork_TrueRest);
                }
                curnode.sharedptn.Creation_Complete();
                // Swaps the freshly built pattern for the interned instance, so equal days on
                // different dates share one object and FinishOperation can merge them.
                curnode.sharedptn = _GetSharedC1DayPattern(curnode.sharedptn);

                m_nodes.Add(curnode);

                // Jumps to the first entry of the next date.
                i = iNext;
            }
            // The entries are consumed; a later Creation_Complete builds nodes only from entries
            // added after this point.
            m_records = null;
            this.FinishOperation();
        }
        //manual edit 후에 이걸 꼭 호출해 주어야 한다.
        public void FinishOperation()
        {
            // Recomputes derived state after any change to m_nodes: merges neighbours, trims the
            // start, then fills workticks and sequentialday in one forward pass. With no nodes it
            // does nothing.
            if (m_nodes == null)
                return;

            // Two adjacent nodes holding the same instance describe one continuous span, so the
            // later one is removed and i stays put to compare the survivor with its new neighbour.
            for (int i = 0; i < m_nodes.Count - 1; )
            {
                if ((object)m_nodes[i].sharedptn == (object)m_nodes[i + 1].sharedptn)
                    m_nodes.RemoveAt(i + 1);
                else
                    i++;
            }
            // Leading nodes whose pattern reports IsContinuous are dropped; times before the
            // remaining first node fall to the identity paths of the conversions.
            while (m_nodes.Count > 0 && m_nodes[0].sharedptn.IsContinuous == true)
                m_nodes.RemoveAt(0);

            
            if (m_nodes.Count > 0)
            {
                // Work before the first node equals wall time, so its running work is its own
                // start tick; this matches TimeToWork returning timeticks unchanged before it.
                m_nodes[0].workticks = m_nodes[0].from0000;

                // The first node's number is its calendar day number, or one less for a
                // non-workday so a rest day carries the number of the day before it; a node at
                // tick 0 gets 0.
                if (m_nodes[0].from0000 == 0) 
                    m_nodes[0].sequentialday = 0;
                else if (m_nodes[0].sharedptn.IsWorkday == true)
                    m_nodes[0].sequentialday = m_nodes[0].from0000 / TimeSpan.TicksPerDay;
                else
                    m_nodes[0].sequentialday = m_nodes[0].from0000 / TimeSpan.TicksPerDay - 1;

                for (int i = 1; i < m_nodes.Count; i++)
                {
                    // Work grows by the previous pattern's TotalWorkTicks once per whole day of
                    // the previous span. Example: previous node at day 10 with 8 hours, this node
                    // at day 13: work rises by 24 hours.
                    m_nodes[i].workticks = m_nodes[i - 1].workticks + m_nodes[i - 1].sharedptn.TotalWorkTicks * ((m_nodes[i].from0000 - m_nodes[i - 1].from0000) / TimeSpan.TicksPerDay);
                    // A workday span of n days uses n consecutive numbers, so the next node
                    // continues from the last of them (previous + n − 1); a rest span uses none,
                    // and a workday node then takes the next number. Example: workday at day 10
                    // numbered 10, rest at day 15 gets 14, workday at day 17 gets 15.
                    if (m_nodes[i - 1].sharedptn.IsWorkday)
                        m_nodes[i].sequentialday = m_nodes[i - 1].sequentialday + (m_nodes[i].from0000 - m_nodes[i - 1].from0000) / TimeSpan.TicksPerDay - 1;
                    else 
                        m_nodes[i].sequentialday = m_nodes[i - 1].sequentialday;
                    if (m_nodes[i].sharedptn.IsWorkday)//0일날 보정 
                        m_nodes[i].sequentialday++;
                }
            }
        }

        #region TO WORK
        /// <summary>
        /// Work at a tick is the node's running total, plus one TotalWorkTicks per whole day
        /// elapsed in the span, plus the pattern's own conversion of the time of day. Before the
        /// first node, or with no nodes, the tick itself is returned.
        /// </summary>
        public long TimeToWork(long timeticks)
        {
            int iIndex = this._GetFloorIndexFromTicks(timeticks);
            if (iIndex < 0)//초값 
                return timeticks;

            COneCalendar._NODE node = m_nodes[iIndex];

            // Despite its name nweek counts whole days since the node start; _timeticks is the
            // remainder within the last day.
            long nweek = (timeticks - node.from0000) / TimeSpan.TicksPerDay;
            long _timeticks = (timeticks - node.from0000) % TimeSpan.TicksPerDay;
            return node.workticks + node.sharedptn.TotalWorkTicks * nweek + node.sharedptn.TimeToWork(_timeticks);
        }
        /// <summary>
        /// Inverse of TimeToWork. When one work amount is reached at several times (for example
        /// around a break), bEarly_or_Late false picks the earlier and true the later.
        /// </summary>
        public long WorkToTime(long workticks, bool bEarly_or_Late)
        {
            if (m_nodes == null || m_nodes.Count == 0)
                return workticks;

            if (false == bEarly_or_Late)
            {
                // This search keeps nodes[left].workticks < workticks <= nodes[right].workticks,
                // so an amount equal to a node's running total resolves to the end of the earlier
                // span.
                int left = 0;
                int right = m_nodes.Count - 1;

                //일단 경계조건을 처리 
                if (workticks <= m_nodes[left].workticks)
                    return workticks;
                // Past the last node's total, work maps one to one onto time counted from the last
                // node's start.
                if (m_nodes[right].workticks < workticks)
                    return m_nodes[right].from0000 + (workticks - m_nodes[right].workticks);

                while (left < right - 1)
                {
                    int middle = (left + right) / 2;

                    //workticks를 포함하는 구간을 찾아간데 ... 
                    //구간에 이미 의미가 있으므로(구간의 start라던가) 모두 지나친 상태에서 left/right를 결정한다. 
                    if (workticks <= m_nodes[middle].workticks)
                        right = middle;
                    else
                        left = middle;
                }
                // Moves to the right node if its total is still below the amount, so the chosen
                // span is the one whose range holds workticks.
                if (m_nodes[right].workticks < workticks)
                    left = right;

                COneCalendar._NODE node = m_nodes[left];

                // A non-workday span answers with its own start tick.
                if (node.sharedptn.IsWorkday == false)
                    return node.from0000;
                else
                {
                    //일단 노드의 시작 지점까지의 업무 시각만큼 빼준다.
                    workticks -= node.workticks;
                    // Whole days of work to skip; subtracting one first keeps an exact multiple on
                    // the earlier day. Example: TotalWorkTicks of 8 hours with 16 hours left gives
                    // nweek 1 and 8 hours on the second day, the end of that day's work.
                    long nweek = (workticks - 1) / node.sharedptn.TotalWorkTicks;
                    workticks -= nweek * node.sharedptn.TotalWorkTicks;
                    return node.from0000 + nweek * TimeSpan.TicksPerDay + node.sharedptn.WorkToTime(workticks, false);
                }
            }
            else
            {
                // This search keeps nodes[left].workticks <= workticks < nodes[right].workticks,
                // so an amount equal to a node's total resolves into the later span, and one equal
                // to the last node's total takes the past-the-end path.
                int left = 0;
                int right = m_nodes.Count - 1;

                //일단 경계조건을 처리 
                if (workticks < m_nodes[left].workticks)
                    return workticks;
                if (m_nodes[right].workticks <= workticks)
                    return m_nodes[right].from0000 + (workticks - m_nodes[right].workticks);

                while (left < right - 1)
                {
                    int middle = (left + right) / 2;

                    //workticks를 포함하는 구간을 찾아간데 ... 
                    //구간에 이미 의미가 있으므로(구간의 start라던가) 모두 지나친 상태에서 left/right를 결정한다. 
                    if (workticks < m_nodes[middle].workticks)
                        right = middle;
                    else
                        left = middle;
                }
                if (m_nodes[right].workticks <= workticks)
                    left = right;

                COneCalendar._NODE node = m_nodes[left];
                //일단 노드의 시작 지점까지의 업무 시각만큼 빼준다.
                workticks -= node.workticks;
                // Without the minus one an exact multiple moves on: 16 hours with TotalWorkTicks
                // of 8 hours gives nweek 2 and 0 left, placed by the pattern at the start of the
                // third day.
                long nweek = workticks / node.sharedptn.TotalWorkTicks;
                workticks -= nweek * node.sharedptn.TotalWorkTicks;
                return node.from0000 + nweek * TimeSpan.TicksPerDay + node.sharedptn.WorkToTime(workticks, true);
            }
        }
        #endregion
        #region TO SEQUENTIAL DAY
        /// <summary>
        /// Before the first node the number is the calendar day number; in a workday span each day
        /// adds one to the node's number, and every day of a rest span shares the node's number,
        /// that of the last working day before it.
        /// </summary>
        public long TimeToSequentialDay(long timeticks)
        {
            int iIndex = this._GetFloorIndexFromTicks(timeticks);
            if (iIndex < 0)//초값 
                return (timeticks / TimeSpan.TicksPerDay);

            COneCalendar._NODE node = m_nodes[iIndex];

            if (node.sharedptn.IsWorkday)
            {
                long nday = (timeticks - node.from0000) / TimeSpan.TicksPerDay;
                return node.sequentialday + nday;
            }
            else
            {
                return node.sequentialday;
            }
        }
        /// <summary>
        /// Inverse of TimeToSequentialDay, returning a day-start tick. Because a rest span repeats
        /// the previous working day's number, one number can cover several days; false returns the
        /// first of them and true the last.
        /// </summary>
        public long SequentialDayToTime(long sequentialday, bool bEarly_or_Late)
        {
            if (m_nodes == null || m_nodes.Count == 0)
                return sequentialday * TimeSpan.TicksPerDay;

            if (false == bEarly_or_Late)
            {
                int left = 0, right = m_nodes.Count - 1;
                // Before the first node and past the last one the mapping is one day per number,
                // anchored at day zero below and at the last node's start above.
                if (sequentialday <= m_nodes[left].sequentialday)
                    return sequentialday * TimeSpan.TicksPerDay;
                if (m_nodes[right].sequentialday < sequentialday)
                    return m_nodes[right].from0000 + (sequentialday - m_nodes[right].sequentialday) * TimeSpan.TicksPerDay;

                // Search keeps nodes[left].sequentialday < sequentialday <=
                // nodes[right].sequentialday.
                while (left < right - 1)
                {
                    int middle = (left + right) / 2;

                    if (sequentialday <= m_nodes[middle].sequentialday)
                        right = middle;
                    else
                        left = middle;
                }
                // A rest span carries only its own number, which is below the target, so the
                // answer lies in the right span.
                if (false == m_nodes[left].sharedptn.IsWorkday)
                {
                    if (m_nodes[left].sequentialday < sequentialday)
                        left = right;
                }
                else
                {
                    // A workday span covers numbers up to its own plus its day count minus one;
                    // beyond that the right span is used. Example: workday at day 10 numbered 10
                    // with the next node at day 15 covers 10 to 14, so 12 returns day 12.
                    if (m_nodes[left].sequentialday + (m_nodes[right].from0000 - m_nodes[left].from0000) / TimeSpan.TicksPerDay - 1 < sequentialday)
                        left = right;
                }

                COneCalendar._NODE node1 = m_nodes[left];
                // Offset from the chosen node's own number gives the day; when right was chosen
                // this is its start day.
                return node1.from0000 + (sequentialday - node1.sequentialday) * TimeSpan.TicksPerDay;
            }
            else
            {
                // Search keeps nodes[left].sequentialday <= sequentialday <
                // nodes[right].sequentialday; a number equal to the last node's takes the
                // past-the-end path.
                int left = 0, right = m_nodes.Count - 1;
                if (sequentialday < m_nodes[left].sequentialday)
                    return sequentialday * TimeSpan.TicksPerDay;
                if (m_nodes[right].sequentialday <= sequentialday)
                    return m_nodes[right].from0000 + (sequentialday - m_nodes[right].sequentialday) * TimeSpan.TicksPerDay;

                while (left < right - 1)
                {
                    int middle = (left + right) / 2;

                    if (sequentialday < m_nodes[middle].sequentialday)
                        right = middle;
                    else
                        left = middle;
                }
                if (m_nodes[right].sequentialday <= sequentialday)
                    left = right;

                COneCalendar._NODE node1 = m_nodes[left];
                // For a rest span the latest day with the number is the day before the next node,
                // which exists because the last node was handled above. Example: rest node at day
                // 15 numbered 14, next node at day 17: returns day 16.
                if (!node1.sharedptn.IsWorkday)
                    return m_nodes[left + 1].from0000 - TimeSpan.TicksPerDay;
                else
                    return node1.from0000 + (sequentialday - node1.sequentialday) * TimeSpan.TicksPerDay;
            }
        }
        #endregion

        #region TIME <-> WORK <->Duration
        /// <summary>
        /// Signed work time between two ticks, each converted with TimeToWork; positive when A
        /// holds more accumulated work than B.
        /// </summary>
        public long TimeMinusTime(long timeticksA, long timeticksB)
        {
            long wdA = this.TimeToWork(timeticksA);
            long wdB = this.TimeToWork(timeticksB);
            long ret = wdA - wdB;
            return ret;
        }
        /// <summary>
        /// Adds duration as work time: tick to work, plus duration, back to a tick, with
        /// bEarly_or_Late choosing among times that share the resulting work amount.
        /// </summary>
        public long TimePlusDuration(long timeticks, long duration, bool bEarly_or_Late)
        {
            long current_wt = this.TimeToWork(timeticks);
            long added_wt = current_wt + duration;
            long finish_tt = this.WorkToTime(added_wt, bEarly_or_Late);
            return finish_tt;
        }

        #endregion


        //보조함수 
        #region IS - - - 
        public bool IsWorkday(long timeticks)
        {
            // Only the span's day-level IsWorkday is read; the time of day plays no part.
            int iIndex = this._GetFloorIndexFromTicks(timeticks);
            if (iIndex < 0) return true;//초과(期過)값//애는 true로 해줘야지 함수 특성에 위배되지 않는다.
            C1DayPattern _1DayPattern = m_nodes[iIndex].sharedptn;

            return _1DayPattern.IsWorkday;
        }

        /// <summary>
        /// Any node at all makes this false; only the no-node calendar, where every conversion is
        /// the identity, reports true.
        /// </summary>
        public bool IsContinuous//본 캘린더 전체가 언제나 work이면 true 
        {
            get
            {
                if (m_nodes == null || m_nodes.Count == 0)
                    return true;
                return false;
            }
        }
        public bool IsRest(long timeticks)
        {
            int iIndex = this._GetFloorIndexFromTicks(timeticks);
            if (iIndex < 0) return false;//초과(期過)값
            C1DayPattern _1DayPattern = m_nodes[iIndex].sharedptn;
            // The time of day is timeticks modulo TicksPerDay, which for DateTime ticks is the
            // time since midnight.
            return _1DayPattern.IsRest(timeticks % TimeSpan.TicksPerDay);
        }
        #endregion
        #region GET - - -

        /// <summary>
        /// Returns the pattern in force at timeticks and sets pos to the start of its span. Before
        /// the first node pos is the floored date and the pattern is fetched with the indexer, so
        /// an empty completed pattern must already be in m_sharedC1DayPattern.
        /// </summary>
        private C1DayPattern _GoTo(out long pos, long timeticks)
        {
            int iIndex = this._GetFloorIndexFromTicks(timeticks);
            if (iIndex < 0)//초과(期過)값 
            {
                pos = CalConvert.FloorDate(timeticks);
                C1DayPattern ptn = new C1DayPattern();
                ptn.Creation_Complete();
                return m_sharedC1DayPattern[ptn];
            }
            pos = m_nodes[iIndex].from0000;
            return m_nodes[iIndex].sharedptn;
        }
        /// <summary>
        /// Moves pos forward one day and returns the pattern in force there; pos is not snapped to
        /// a span start when a node is found.
        /// </summary>
        private C1DayPattern _Next(ref long pos)
        {
            pos += TimeSpan.TicksPerDay;
            int iIndex = this._GetFloorIndexFromTicks(pos);
            if (iIndex < 0)//초과(期過)값 
            {
                pos = CalConvert.FloorDate(pos);
                C1DayPattern ptn = new C1DayPattern();
                ptn.Creation_Complete();
                return m_sharedC1DayPattern[ptn];
            }
            return m_nodes[iIndex].sharedptn;
        }
        /// <summary>
        /// Cursor for FirstBorder and NextBorder: posticks is the day start being scanned (−1
        /// before the scan reaches the first node), pos1day the cursor inside that day's pattern,
        /// bLastFoundType the type of the last border returned.
        /// </summary>
        public struct POSITION
        {
            public long posticks;
            public int pos1day;
            public bool bLastFoundType;
        }
        /// <summary>
        /// Starts a border scan. With no nodes it returns zeros; if the first node starts after
        /// tick 0 it reports a false border at 0 and marks posticks −1; otherwise the first node's
        /// pattern supplies the first border.
        /// </summary>
        public void FirstBorder(out POSITION pos, out long ticks, out bool bType)
        {
            pos = new POSITION();

            if (m_nodes == null || m_nodes.Count == 0)
            {
                pos.posticks = 0;
                pos.pos1day = 0;
                ticks = 0;
                bType = false;
                return;
            }
            if (m_nodes[0].from0000 > 0)
            {
                pos.posticks = -1;
                pos.pos1day = 0;
                pos.bLastFoundType = false;
                ticks = 0;
                bType = false;
                return;
            }

            pos.posticks = 0;
            m_nodes[0].sharedptn.FirstBorder(out pos.pos1day, out ticks, out bType);
            pos.bLastFoundType = bType;

        }
        /// <summary>
        /// Returns the next border after pos as a tick and a type, alternating types: the type
        /// sought is the opposite of the last one found. Returns false with no nodes or once the
        /// day start passes the last node's start.
        /// </summary>
        public bool NextBorder(ref POSITION pos, out long ticks, out bool bType)
        {
            ticks = -1;
            bType = false;

            if (m_nodes == null || m_nodes.Count == 0)
            {
                //border가 없으므로 모두 work이다.
                return false;
            }

            //앞으로 찾을 border의 type
            bool day_type;
            int snode;
            long _ticks;
            bool bFoundInside;
            // From the −1 mark the scan begins at the first node and looks for a true border,
            // following the false one FirstBorder reported at 0.
            if (pos.posticks < 0)
            {
                day_type = true;
                snode = 0;
                pos.posticks = m_nodes[snode].from0000;
                m_nodes[snode].sharedptn.FirstBorder(out pos.pos1day, out _ticks, out bType);
                bFoundInside = true;
            }
            else
            {
                if (pos.bLastFoundType == true)
                    day_type = false;
                else
                    day_type = true;

                snode = this._GetFloorIndexFromTicks(pos.posticks);
                bFoundInside = m_nodes[snode].sharedptn.NextBorder(ref pos.pos1day, out _ticks, out bType);
            }

            while (true)
            {
                // A border counts only if it has the wanted type and lies inside the day; borders
                // of the other type are skipped, so two of the same type are never returned in a
                // row.
                if (bFoundInside && bType == day_type && _ticks < TimeSpan.TicksPerDay)
                {
                    ticks = pos.posticks + _ticks;
                    pos.bLastFoundType = bType;
                    return true;
                }

                if (bFoundInside)
                {
                    bFoundInside = m_nodes[snode].sharedptn.NextBorder(ref pos.pos1day, out _ticks, out bType);
                }
                else
                {
                    // Each day is scanned on its own even inside one span, since the pattern
                    // repeats daily; the last day scanned is the one starting at the last node's
                    // from0000.
                    pos.posticks += TimeSpan.TicksPerDay;
                    if (m_nodes[m_nodes.Count - 1].from0000 < pos.posticks)
                        return false;

                    snode = this._GetFloorIndexFromTicks(pos.posticks);
                    m_nodes[snode].sharedptn.FirstBorder(out pos.pos1day, out _ticks, out bType);
                    bFoundInside = true;
                }
            }

        }
        #endregion

        //getindex의 결과는 항상 leftend 포인터가 되겠지
        private int _GetFloorIndexFromTicks(long ticks)
        {
            // Returns the index of the node whose span holds ticks: −1 with no nodes or before the
            // first start, and the last index at or after the last start.
            if (m_nodes == null || m_nodes.Count == 0)
                return -1;
            if (ticks < m_nodes[0].from0000)
                return -1;
            if (m_nodes[m_nodes.Count - 1].from0000 <= ticks)
                return m_nodes.Count - 1;

            int left = 0;
            int right = m_nodes.Count - 1;
            // Loop keeps nodes[left].from0000 <= ticks < nodes[right].from0000 until the two are
            // adjacent. Example: starts at days 0, 10 and 20, ticks on day 15: returns 1.
            while (left < right - 1)
            {
                int middle = (left + right) / 2;

                if (m_nodes[middle].from0000 <= ticks)
                    left = middle;
                else
                    right = middle;
            }
            return left;
        }
        /// <summary>
        /// Cuts spans so that a node starts at the day of dateFrom0000 and another at the following
        /// day, leaving every other day with the pattern it had. Only the date part of the argument
        /// is used.
        /// </summary>
        private void _CreateBorder(System.DateTime dateFrom0000)
        {
            long _dateFrom0000 = dateFrom0000.Date.Ticks;

            if (m_nodes == null)
            {
                m_nodes = new List<_NODE>();
            }

            C1DayPattern ptn;
            _NODE aNode;
            // With no nodes both cut points get the interned empty pattern.
            if (m_nodes.Count == 0)
            {
                ptn = new C1DayPattern();
                ptn.Creation_Complete();
                ptn = _GetSharedC1DayPattern(ptn);
                aNode = new _NODE();
                aNode.from0000 = _dateFrom0000;
                aNode.sharedptn = ptn;
                m_nodes.Add(aNode);

                aNode = new _NODE();
                aNode.from0000 = _dateFrom0000 + TimeSpan.TicksPerDay;
                aNode.sharedptn = ptn;
                m_nodes.Add(aNode);
                return;
            }
            int index = this._GetFloorIndexFromTicks(_dateFrom0000);
            // Before the first node a node with the empty pattern is inserted at the date, plus
            // one at the next day when the old first node starts later than that.
            if (index < 0)
            {
                ptn = new C1DayPattern();
                ptn.Creation_Complete();
                ptn = _GetSharedC1DayPattern(ptn);

                aNode = new _NODE();
                aNode.from0000 = _dateFrom0000;
                aNode.sharedptn = ptn;
                m_nodes.Insert(0, aNode);

                if (_dateFrom0000 + TimeSpan.TicksPerDay < m_nodes[1].from0000)
                {
                    aNode = new _NODE();
                    aNode.from0000 = _dateFrom0000 + TimeSpan.TicksPerDay;
                    aNode.sharedptn = ptn;
                    m_nodes.Insert(1, aNode);
                }
                return;
            }
            else if (index == m_nodes.Count - 1)
            {
                _NODE wnode;
                // At or after the last node's start, the date cut is added only if later than that
                // start and the next-day cut always; both carry the last pattern so later days
                // keep it.
                if (m_nodes[index].from0000 < _dateFrom0000)
                {
                    wnode = new _NODE();
                    wnode.from0000 = _dateFrom0000;
                    wnode.sharedptn = m_nodes[index].sharedptn;
                    m_nodes.Add(wnode);
                }

                wnode = new _NODE();
                wnode.from0000 = _dateFrom0000 + TimeSpan.TicksPerDay;
                wnode.sharedptn = m_nodes[index].sharedptn;
                m_nodes.Add(wnode);

                return;
            }

            _NODE middlenode;
            // Inside the list the next-day cut is inserted first and the date cut then goes in at
            // the same index ahead of it, keeping the list sorted; each is skipped when a node
            // already starts there, and both inherit nodes[index].sharedptn.
            if (_dateFrom0000 + TimeSpan.TicksPerDay < m_nodes[index + 1].from0000)
            {
                //마지막 node가 index가 아니므로 index + 1이 존재한다.
                middlenode = new _NODE();
                middlenode.from0000 = _dateFrom0000 + TimeSpan.TicksPerDay;
                middlenode.sharedptn = m_nodes[index].sharedptn;
                m_nodes.Insert(index + 1, middlenode);
            }
            if (m_nodes[index].from0000 < _dateFrom0000)
            {
                middlenode = new _NODE();
                middlenode.from0000 = _dateFrom0000;
                middlenode.sharedptn = m_nodes[index].sharedptn;
                m_nodes.Insert(index + 1, middlenode);
            }
        }
        //client로부터 호출
        public void SetDayPattern(System.DateTime dateFrom0000, System.DateTime dateUntil0000, C1DayPattern _1DayPattern, bool bCallFinishOperation)
        {
            // Cutting at both ends first makes the days from dateFrom0000 through dateUntil0000 an
            // exact run of nodes, so the loop below changes only those days.
            this._CreateBorder(dateFrom0000);
            this._CreateBorder(dateUntil0000);
            C1DayPattern newValue = _GetSharedC1DayPattern(_1DayPattern);

            // iFinish is the node starting at dateUntil0000's day; the node from the following day
            // keeps its old pattern.
            int iStart = this._GetFloorIndexFromTicks(dateFrom0000.Date.Ticks);
            int iFinish = this._GetFloorIndexFromTicks(dateUntil0000.Date.Ticks);
            for (; iStart <= iFinish; iStart++)
                m_nodes[iStart].sharedptn = newValue;
            // When skipped, workticks and sequentialday stay stale and equal neighbours stay
            // unmerged until FinishOperation is called.
            if (bCallFinishOperation)
                this.FinishOperation();
        }
        /// <summary>
        /// Builds a calendar with the same spans whose patterns are interned into its own table, so
        /// the copy holds no pattern instance of this one; pending creation entries are not carried
        /// over.
        /// </summary>
        public COneCalendar DeepCopy()
        {
            //for undo command
            COneCalendar cal2 = new COneCalendar();
            cal2.m_nodes = new List<_NODE>();
            for (int i = 0; m_nodes != null && i < m_nodes.Count; i++)
            {
                _NODE copyed = new _NODE();
                copyed.from0000 = m_nodes[i].from0000;
                copyed.sharedptn = cal2._GetSharedC1DayPattern(m_nodes[i].sharedptn);
                cal2.m_nodes.Add(copyed);
            }
            // Besides rebuilding the totals this also merges and trims, so the copy can have fewer
            // nodes than this calendar if it was edited without FinishOperation.
            cal2.FinishOperation();
            return cal2;
        }
        /// <summary>
        /// Writes each node's date, its start and running work in minutes, then each entry of its
        /// pattern's m_nodes as hour:minute, minutes, work minutes and rest or work.
        /// </summary>
        public void DebugWriteLine()
        {
            for (int i = 0; m_nodes != null && i < m_nodes.Count; i++)
            {
                _NODE node = m_nodes[i];
                DateTime date = new DateTime(node.from0000);
                long workminutes = node.workticks / TimeSpan.TicksPerMinute;
                Trace.WriteLine("_NODE[" + i.ToString() + "] " + date.ToString()
                    + "(T" + (node.from0000 / TimeSpan.TicksPerMinute).ToString()
                    + ", W" + workminutes.ToString() + ")");

                for (int k = 0; k < node.sharedptn.m_nodes.Count; k++)
                {
                    C1DayPattern._NODE pnode = node.sharedptn.m_nodes[k];
                    Trace.WriteLine("   (" + k.ToString() + ")"
                        + (pnode.timeticks / TimeSpan.TicksPerHour).ToString() + ":"
                        + (pnode.timeticks % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute).ToString()
                        + "(T" + (pnode.timeticks / TimeSpan.TicksPerMinute).ToString()
                        + ", W" + (pnode.workticks / TimeSpan.TicksPerMinute).ToString()
                        + ") - " + (pnode.type ? "rest" : "work"));
                }
            }
        }

        //NOTE 실제 1일 이상의 빈 날이 있다고는 가정하지 않았으므로
        //midnight의 slice는 없다. 
        public void GetShared1DayPatterns(long ticksDateFrom0000, int how_many_days, out C1DayPattern[] sharedPatterns)
        {
            // One pattern per day from ticksDateFrom0000 for how_many_days days; every entry is an
            // interned instance, so callers can compare days by reference as CreateRecords does.
            sharedPatterns = new C1DayPattern[how_many_days];

            C1DayPattern endptn = new C1DayPattern();
            endptn.Creation_Complete();
            endptn = _GetSharedC1DayPattern(endptn);

            // With no nodes every day gets the interned empty pattern.
            if (m_nodes == null || m_nodes.Count == 0)
            {
                for (int k = 0; k < sharedPatterns.Length; k++)
                    sharedPatterns[k] = endptn;
                return;
            }

            long jTicksDay = ticksDateFrom0000;
            int jDay = 0;

            // Days before the first node also get the empty pattern; the walk then continues from
            // node 0.
            int index = _GetFloorIndexFromTicks(jTicksDay);
            if (index < 0)
            {
                //첫 node 이전의 날들은 빈 패턴으로 채운다.
                for (;
                    jDay < how_many_days && jTicksDay < m_nodes[0].from0000;
                    jDay++, jTicksDay += TimeSpan.TicksPerDay)
                {
                    sharedPatterns[jDay] = endptn;
                }
                index = 0;
            }
            // Walks days while a next node exists, moving to it once the following day reaches its
            // start. Example: nodes at days 10 and 12, start day 10: days 10 and 11 get node 0,
            // day 12 node 1.
            for (;
                index < m_nodes.Count - 1 && jDay < how_many_days;
                jDay++, jTicksDay += TimeSpan.TicksPerDay)
            {
                sharedPatterns[jDay] = m_nodes[index].sharedptn;
                if (jTicksDay + TimeSpan.TicksPerDay >= m_nodes[index + 1].from0000)
                    index++;
            }
            //either edge?
            for (; (index == m_nodes.Count - 1) && jDay < how_many_days; jDay++, jTicksDay += TimeSpan.TicksPerDay)
            {
                // Once at the last node, every remaining day takes its pattern.
                sharedPatterns[jDay] = m_nodes[index].sharedptn;
            }
        }
        /// <summary>
        /// Splits the time of day into hour and minute; exact midnight reads 24:00 when
        /// bForFinishDate is set and 00:00 otherwise. Example: 90 minutes past midnight gives 1 and
        /// 30.
        /// </summary>
        void _ConvertTicksToHourMinute(long ticks, bool bForFinishDate, out int hour, out int minute)
        {
            ticks %= TimeSpan.TicksPerDay;
            if (ticks == 0)
            {
                if (bForFinishDate)
                {
                    hour = 24;
                    minute = 0;
                    return;
                }
                else
                {
                    hour = 0;
                    minute = 0;
                    return;
                }
            }
            hour = (int)(ticks / TimeSpan.TicksPerHour);
            minute = (int)(ticks % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute);
        }

        //Make 캘린더 Callee
        public class Record
        {
            /// <summary>
            /// CreateRecords fills both dates as inclusive day starts: the first and the last
            /// covered day.
            /// </summary>
            public System.DateTime dateFrom0000;
            public System.DateTime dateUntil0000;
            public int timeFrom_0To1439;
            public int timeTo_1To1440;
            public int dayOfWeek_0SunTo6Sat_Minus1ForEveryday;
            /// <summary>
            /// CreateRecords sets 0 for a rest period inside a workday and 1 for a whole
            /// non-workday.
            /// </summary>
            public int nType_0ForRest_1ForHol_2ForWork;
        }
        /// <summary>
        /// Rebuilds rules from the nodes. Only rest is written: a workday contributes one type-0
        /// rule per rest period and a non-workday one whole-day type-1 rule, so a workday without
        /// rest periods produces nothing.
        /// </summary>
        public void CreateRecords(out List<Record> records)
        {
            records = new List<Record>();

            if (m_nodes == null || m_nodes.Count == 0)
                return;

            DateTime dateFrom0000 = new DateTime(m_nodes[0].from0000);
            DateTime dateUntil0000 = new DateTime(m_nodes[m_nodes.Count - 1].from0000);

            C1DayPattern[] d;
            // The day count includes the last node's start day: nodes at days 10 and 20 give 11
            // days.
            this.GetShared1DayPatterns(dateFrom0000.Ticks, (int)((dateUntil0000 - dateFrom0000).Ticks / TimeSpan.TicksPerDay + 1), out d);

            // Marks days already covered by an emitted run, so no day is written twice.
            bool[] read = new bool[d.Length];
            List<C1DayPattern.Period> periodList;

            for (int i = 0; i < d.Length;)
            {
                if (read[i])
                {
                    i++;
                    continue;
                }

                // Extends a weekly run while the day seven later holds the same instance and is
                // unread; j ends on the last matching day. Example: 20 days with days 0, 7 and 14
                // equal: j goes 7, 14, 21, then back to 14.
                int j = i + 7;
                for (; j < d.Length; j += 7)
                    if (!Object.ReferenceEquals(d[i], d[j]) || read[j])
                    {
                        j -= 7;
                        break;
                    }
                if (j >= d.Length)
                    j -= 7;

                // j > i means at least two same-weekday days matched, giving a weekly rule from
                // day i to day j on day i's weekday; i then advances by one because the days in
                // between stay unread. A run of fourteen or more identical days thus becomes seven
                // weekly rules.
                if (j > i)//하루 이상인 놈을 토막냈으니 
                {
                    if (d[i].IsWorkday)//Slice 처리되어있으니 weekend가 아닐텐데 
                    {
                        d[i].GetPeriodList(out periodList);

                        foreach (C1DayPattern.Period p in periodList)
                        {
                            // Only rest periods become rules.
                            if (p.bFalseForWork_TrueForRest)
                            {
                                Record eachW = new Record();//MAKE record
                                eachW.dateFrom0000 = dateFrom0000.AddDays(i);
                                eachW.dateUntil0000 = dateFrom0000.AddDays(j);
                                eachW.dayOfWeek_0SunTo6Sat_Minus1ForEveryday = (int)eachW.dateFrom0000.DayOfWeek;
                                eachW.nType_0ForRest_1ForHol_2ForWork = 0;
                                eachW.timeFrom_0To1439 = p.timeFrom;
                                eachW.timeTo_1To1440 = p.timeTo;
                                records.Add(eachW);
                            }
                        }
                    }
                    else
                    {
                        Record eachW = new Record();//MAKE record
                        eachW.dateFrom0000 = dateFrom0000.AddDays(i);
                        eachW.dateUntil0000 = dateFrom0000.AddDays(j);
                        eachW.dayOfWeek_0SunTo6Sat_Minus1ForEveryday = (int)eachW.dateFrom0000.DayOfWeek;
                        eachW.nType_0ForRest_1ForHol_2ForWork = 1;//1 for rest or 1 for hol
                        eachW.timeFrom_0To1439 = 0;
                        eachW.timeTo_1To1440 = 1440;
                        records.Add(eachW);
                    }

                    //잘라준(뗀) 영역은 다시 선택하지 않게
                    for (int k = i; k <= j; k += 7)
                    {
                        read[k] = true;
                    }
                    i++;
                }
                else
                {
                    // Otherwise the consecutive unread days holding the same instance become one
                    // everyday rule (dayOfWeek −1) from day i to day j.
                    j = i + 1;
                    for (; j < d.Length; j++)
                        if (!Object.ReferenceEquals(d[i], d[j]) || read[j])
                        {
                            j--;
                            break;
                        }
                    if (j >= d.Length)
                        j--;

                    if (d[i].IsWorkday)
                    {
                        d[i].GetPeriodList(out periodList);

                        foreach (C1DayPattern.Period p in periodList)
                        {
                            if (p.bFalseForWork_TrueForRest)
                            {
                                Record eachW = new Record();//MAKE record
                                eachW.dateFrom0000 = dateFrom0000.AddDays(i);
                                eachW.dateUntil0000 = dateFrom0000.AddDays(j);
                                eachW.dayOfWeek_0SunTo6Sat_Minus1ForEveryday = -1;
                                eachW.nType_0ForRest_1ForHol_2ForWork = 0;
                                eachW.timeFrom_0To1439 = p.timeFrom;
                                eachW.timeTo_1To1440 = p.timeTo;
                                records.Add(eachW);
                            }
                        }
                    }
                    else
                    {
                        Record eachW = new Record();//MAKE record
                        eachW.dateFrom0000 = dateFrom0000.AddDays(i);
                        eachW.dateUntil0000 = dateFrom0000.AddDays(j);
                        eachW.dayOfWeek_0SunTo6Sat_Minus1ForEveryday = -1;
                        eachW.nType_0ForRest_1ForHol_2ForWork = 1;
                        eachW.timeFrom_0To1439 = 0;
                        eachW.timeTo_1To1440 = 1440;
                        records.Add(eachW);
                    }

                    for (int k = i; k <= j; k++)
                    {
                        read[k] = true;
                    }
                    // Every day of the daily run is marked, so the scan resumes after j.
                    i = j + 1;
                }
            }

        }
    }
}
