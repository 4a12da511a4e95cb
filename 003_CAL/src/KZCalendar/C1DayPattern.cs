using System;
using System.Collections.Generic;

namespace KZCalendar
{
    public class C1DayPattern
    {
        /*
       C1DayPattern은 단일 근무형태(Single Day Pattern)입니다.
       하나의 근무형태에 아침 9시 ~ 12시까지 근무, 오후 13 ~ 18시까지 근무, 나머지 시간은 휴무로 지정할 수 있습니다.
       시각은 분 단위로 입력합니다.
      
       겹치는 구간에 근무 레코드가 하나라도 있으면 그 구간은 근무입니다.
      
       * 일 단위 캘린더의 시작시간과 종료시간은 00:00~24:00입니다.
       * 빈 vector이면 휴무가 없음을 의미합니다. 즉,IsWorkday는 true를 리턴하고 IsRest()는 false를 리턴합니다.
       */
      
       /// <summary>
       /// 단일 근무형태(Single Day Pattern)입니다.
       /// </summary>
       private List<_RECORD> m_records;
        internal List<_NODE> m_nodes; //근무/휴식이 바뀌는 지점들의 시각과 그 시점까지의 근무시간
      
        public C1DayPattern()
        {
            Initialize();
        }
      
        private static List<T> _clone<T>(List<T> src) where T:ICloneable
        {
            List<T> x = new List<T>();
            foreach (T item in src)
            {
                x.Add((T)item.Clone());
            }
            return x;
        }
      
        public C1DayPattern(C1DayPattern ano)
        { //복사 생성자.
            Initialize();
            if (ano.m_records != null)
            {
                // Elements are cloned so the copy and the source change independently. Records are
                // copied too, so an unfinished pattern can be completed on the copy.
                m_records = _clone(ano.m_records);
            }
            if (ano.m_nodes != null)
            {
                m_nodes = _clone(ano.m_nodes);
            }
        }
      
        public void Initialize()
        {
            m_records = null;
            m_nodes = null;
        }
      
       /// <summary>
       /// 하루를 시간단위로 나누어서 레코드를 입력. 순서는 상관없다. 나머지 시간은 근무시간으로 자동 지정된다.
       /// </summary>
       /// <param name="from"></param>
       /// <param name="to"></param>
       /// <param name="bType_FalseForWork_TrueForRest"></param>
        public void Creation_AddRecord(int from, int to, bool bType_FalseForWork_TrueForRest)
        {
            if (m_records == null)
            {
                m_records = new List<_RECORD>();
            }
            // Both records of a pair share this id. Each call adds two records, so ids run 0, 2, 4
            // and every pair stays distinct.
            int id = m_records.Count;
            // Times are minutes from midnight. A non-positive end means midnight, so (540, 0,
            // true) rests from 09:00 to the end of the day.
            if (to <= 0)
            {
                to = 60 * 24;
            }
            m_records.Add(new _RECORD(id, from, bType_FalseForWork_TrueForRest, false));
            m_records.Add(new _RECORD(id, to, bType_FalseForWork_TrueForRest, true));
        }

        public void Creation_Complete()
        {
            //노드 리스트를 만듬.
            m_nodes = new List<_NODE>();
          
            if (m_records != null)
            {
                m_records.Sort(); //records의 compareTo에 따라 정렬

                Dictionary<int, bool> dictionary_t = new Dictionary<int, bool>();

                _NODE last_node = null;
              
                //처음 스타트 부터, 
                int j;
                for (int i = 0; i < m_records.Count; i = j)
                {
                    //같은 시각의 레코드들을 모두 반영
                    for (j = i; j < m_records.Count; j++)
                    {
                        if (m_records[i]._time != m_records[j]._time)
                        {
                            break;
                        }
                        // An id is toggled rather than read from _bstart_finish. The first time it
                        // is seen opens it and the second closes it, so a pair given with from >
                        // to covers the minutes between to and from, never a span across midnight.
                        if (dictionary_t.ContainsKey(m_records[j]._id))
                        {
                            dictionary_t.Remove(m_records[j]._id);
                        }
                        else
                        {
                            dictionary_t.Add(m_records[j]._id, m_records[j]._bwork_rest);
                        }
                    }
                    last_node = new _NODE();
                    // Records hold minutes while nodes hold ticks.
                    last_node.timeticks = m_records[i]._time * CalConvert.TICKS_PER_MIN;
                    // No open record means work. Otherwise work wins if any open record is work,
                    // so rest holds only where every overlapping record is rest.
                    if (dictionary_t.Count == 0)
                    {
                        last_node.type = false; //work
                    }
                    else
                    {
                        last_node.type = true; //rest
                        foreach (bool type in dictionary_t.Values)
                        {
                            if (type == false)
                            {
                                last_node.type = false;
                                break;
                            }
                        }
                    }
                    m_nodes.Add(last_node);
                }

                //붙여있는 같은것은 지운다
                for (int i = 0; i < m_nodes.Count - 1; )
                {
                    if (m_nodes[i].type == m_nodes[i + 1].type)
                    {
                        m_nodes.RemoveAt(i + 1);
                    }
                    else
                    {
                        i = i + 1;
                    }
                }
              
                //맨 앞의 false는 지운다
                while (m_nodes.Count > 0 && m_nodes[0].type == false)
                {
                    m_nodes.RemoveAt(0);
                }

                // Records are dropped once nodes exist, and Equals requires them to be null. A
                // second call with no new records leaves an empty node list, which reads as a
                // whole work day.
                m_records = null;
            }
          
            //workticks 계산(현재시간이 휴식이면 근무시간은 바로 직전의 시각의 근무시간)
            if (m_nodes.Count > 0)
            {
                // Everything before the first node is work, so its work count equals its time.
                // With only a 12:00-13:00 rest, the node at 720 min has workticks 720 min, and the
                // node at 780 min keeps 720 min because nothing is worked during the rest.
                m_nodes[0].workticks = m_nodes[0].timeticks;
                for (int i = 1; i < m_nodes.Count; i++)
                {
                    // Work accrues over a segment only if the segment starting at the previous
                    // node is work.
                    if (m_nodes[i - 1].type == false)
                    {
                        m_nodes[i].workticks = m_nodes[i - 1].workticks + (m_nodes[i].timeticks - m_nodes[i - 1].timeticks);
                    }
                    else
                    {
                        m_nodes[i].workticks = m_nodes[i - 1].workticks;
                    }
                }
            }
        }

        /// <summary>
        /// 자기 자신의 C1DayPattern 정보를 음양이 반대인 C1DayPattern으로 변환하여 리턴해준다.
        /// </summary>
        /// <returns>리턴되는 정보는 자기 자신 정보의 음양을 반전시킨 정보!</returns>
        public C1DayPattern Not()
        {
            C1DayPattern DayPattern = new C1DayPattern();
            List<Period> spans;
            this.GetPeriodList(out spans);
            foreach (Period span in spans)
            {
                // Only work periods become rest records, and unrecorded time defaults to work, so
                // former rest turns into work. A whole work day gives one record 0-1440 and
                // becomes a whole rest day.
                if (span.bFalseForWork_TrueForRest == false)
                {
                    DayPattern.Creation_AddRecord(span.timeFrom, span.timeTo, true);
                }
            }
            DayPattern.Creation_Complete();
            return DayPattern;
        }

        /// <summary>
        /// 하루중 근무하는 총 시간, 결과 값이 0이면 근무시간이 없는 것.
        /// </summary>
        public long TotalWorkTicks
        {
            get
            {
                // No nodes means no rest, so the whole day is work.
                if (m_nodes == null || m_nodes.Count == 0)
                {
                    return CalConvert._1dayticks;
                }
                // Adds the span from the last node to midnight as work. In the 12:00-13:00 rest
                // example: 720 + (1440 - 780) = 1380 minutes.
                return m_nodes[m_nodes.Count - 1].workticks + (CalConvert._1dayticks - m_nodes[m_nodes.Count - 1].timeticks);
            }
        }

        /// <summary>
        /// 근무시간이 0이면 false 리턴, 아니면 true 리턴
        /// </summary>
        public bool IsWorkday
        {
            get
            {
                if (this.TotalWorkTicks == 0)
                {
                    return false;
                } 
                else 
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Workday 정보가 연속으로 24시간이면 true 리턴
        /// </summary>
        public bool IsContinuous
        {
            get
            {
                if (this.TotalWorkTicks == CalConvert._1dayticks)
                {
                    return true;
                } 
                else 
                {
                    return false;
                }
            }
        }

       /// <summary>
       /// 입력 시간이 휴식 시간이면 true, 입력 시간이 Workday 정보에서 벗어난 시간이면 false 리턴
       /// </summary>
        public bool IsRest(long timeticks)
        {
            // -1 means no nodes or a time before the first node, and that time is work. At a
            // node's exact time, the segment starting there decides.
            int ipos = _GetFloorIndexFromTimeTicks(timeticks);
            if (ipos < 0)
            {
                return false;
            }
            return m_nodes[ipos].type;
        }

        /// <summary>
        /// 입력받은 시간 이하의 가장 가까운 시간에 해당하는 m_nodes[]의 인덱스를 리턴
        /// </summary>
        /// <returns>
        ///   1. 찾는 시간이 첫 노드의 시간보다 작을 때 : -1
        ///   2. 그 외 : 바로 작거나 같은 시간의 index 번호를 리턴함
        /// </returns>
        private int _GetFloorIndexFromTimeTicks(long timeticks)
        {
            //노드가 없을 때, null
            if (m_nodes == null)
            {
                return -1;
            }
          
            //노드가 없을 때, count == 0
            if (m_nodes.Count == 0)
            {
                return -1;
            }

            //인자값이 첫 노드의 시각보다 작은 경우
            if (timeticks < m_nodes[0].timeticks)
            {
                return -1;
            }

            //인자값이 마지막 노드의 시각보다 크거나 같은 경우
            if (m_nodes[m_nodes.Count - 1].timeticks <= timeticks)
            {
                return m_nodes.Count - 1;
            }
          
            int ifirst = 0;
            int ilast = m_nodes.Count - 1;
          
            //이분법
            while (ifirst < ilast - 1)
            {
                int imid_t = (ifirst + ilast) / 2;
                if (timeticks < m_nodes[imid_t].timeticks)
                {
                    ilast = imid_t;   //ilast=mid index
                }
                else
                {
                    ifirst = imid_t;
                }
            }
            return ifirst;
        }
      
        /// <summary>
        /// 시각을 근무시간 기준 눈금으로 변환
        /// </summary>
        /// <param name="timeticks"></param>
        /// <returns></returns>
        public long TimeToWork(long timeticks)
        {
            int ipos = _GetFloorIndexFromTimeTicks(timeticks);
            if (ipos < 0)
            {
                // Before the first node every minute is work, so the work count equals clock time.
                return timeticks;
            }
          
            _NODE item = m_nodes[ipos];
            // Inside a rest the count is frozen. With a 12:00-13:00 rest, 12:30 maps to 720
            // minutes and 13:20 to 740.
            if (item.type) //휴식 구간이면
            {
                return item.workticks;
            }
            else
            {
                return item.workticks + (timeticks - item.timeticks);
            }
        }
       /// <summary>
       /// 근무시간 기준 눈금을 시각으로 변환. 
       /// bEarly_or_Late가 false이면 가장 이른 시각, true이면 가장 늦은 시각을 리턴한다.
       /// </summary>
       /// <param name="workticks"></param>
       /// <param name="bEarly_or_Late"></param>
       /// <returns></returns>
        public long WorkToTime(long workticks, bool bEarly_or_Late)
        {
            // A work count can match a whole rest span. Early mode picks the start of that rest
            // and late mode its end: with a 12:00-13:00 rest, 720 minutes gives 12:00 early and
            // 13:00 late.
            if (bEarly_or_Late == false)
            {
              
                
                int ifirst, ilast, imid;
                if (m_nodes == null)
                {
                    return workticks;
                }

                if (m_nodes.Count == 0)
                {
                    return workticks;
                }

                // Up to the first node's count, time and work count are the same.
                if (workticks <= m_nodes[0].workticks)
                {
                    return workticks;
                }

                // Beyond the last node's count, the remainder is added as work after the last
                // node. Equality goes to the search so it resolves to the earliest time.
                if (m_nodes[m_nodes.Count - 1].workticks < workticks)
                {
                    return m_nodes[m_nodes.Count - 1].timeticks + (workticks - m_nodes[m_nodes.Count - 1].workticks);
                }

                ifirst = 0;
                ilast = m_nodes.Count - 1;
                // Keeps nodes[ifirst].workticks < workticks <= nodes[ilast].workticks, so a tie
                // lands on the earliest node that reaches the count.
                while (ifirst < ilast - 1)
                {
                    imid = (ifirst + ilast) / 2;
                    if (workticks <= m_nodes[imid].workticks)
                    {
                        ilast = imid;
                    }
                    else
                    {
                        ifirst = imid;
                    }
                }
              
                if (m_nodes[ifirst].type) //type true이면 rest, false이면 work
                {
                    return m_nodes[ifirst].timeticks;
                }
                else
                {
                    return m_nodes[ifirst].timeticks + (workticks - m_nodes[ifirst].workticks);
                }
            }
          
            else
            {
                
                int ifirst, ilast, imid;

                if (m_nodes == null)
                {
                    return workticks;
                }

                if (m_nodes.Count == 0)
                {
                    return workticks;
                }

                // Equality falls through here, unlike early mode, so a count equal to the first
                // rest's count resolves to the end of that rest.
                if (workticks < m_nodes[0].workticks)
                {
                    return workticks;
                }

                if (m_nodes[m_nodes.Count - 1].workticks <= workticks)
                {
                    return m_nodes[m_nodes.Count - 1].timeticks + (workticks - m_nodes[m_nodes.Count - 1].workticks);
                }

                ifirst = 0;
                ilast = m_nodes.Count - 1;
                // Keeps nodes[ifirst].workticks <= workticks < nodes[ilast].workticks. A rest node
                // shares its count with the next node, so ties move ifirst past the rest.
                while (ifirst < ilast - 1)
                {
                    imid = (ifirst + ilast) / 2;
                    if (workticks < m_nodes[imid].workticks)
                    {
                        ilast = imid;
                    }
                    else
                    {
                        ifirst = imid;
                    }
                }

                
                if (m_nodes[ifirst].type)
                {
                    return m_nodes[ilast].timeticks;
                }
                else
                {
                    return m_nodes[ifirst].timeticks + (workticks - m_nodes[ifirst].workticks);
                }
            }
        }

       /// <summary>
       /// 하루 패턴의 첫 번째 경계선을 찾아준다. 다른 다양한 경계선을 찾게 하는 함수의 출발점역할,
       /// </summary>
       /// <param name="ipos">내부 색인 번호</param>
       /// <param name="timeticks_of_border">경계선 지점의 시각을 눈금(tick)으로 표시</param>
       /// <param name="bFalseForWork_TrueForRest">경계선 이후 구간의 종류</param>
        public void FirstBorder(out int ipos, out long timeticks_of_border, out bool bFalseForWork_TrueForRest)
        {
            // IsContinuous is checked first. It is true whenever there are no nodes, which keeps
            // m_nodes[0] from being read on a null or empty list. ipos -1 lets NextBorder start at
            // node 0.
            if (this.IsContinuous || m_nodes[0].timeticks > 0)
            {
                ipos = -1;
                timeticks_of_border = 0;
                bFalseForWork_TrueForRest = false;
                return;
            }
          
            ipos = 0;
            timeticks_of_border = m_nodes[0].timeticks;
            bFalseForWork_TrueForRest = m_nodes[0].type; //해당 지점에 대한 type이 무엇인가?
        }
      
       /// <summary>
       /// 입력 시간 이하의 가장 가까운 경계선을 찾아냄
       /// </summary>
        public void GoToFloorBorder(out int ipos, long timeticks, out long timeticks_of_border, out bool bFalseForWork_TrueForRest)
        {
            ipos = _GetFloorIndexFromTimeTicks(timeticks);
            if (ipos < 0)
            {
                timeticks_of_border = 0;
                bFalseForWork_TrueForRest = false;
                return;
            }
            timeticks_of_border = m_nodes[ipos].timeticks;
            bFalseForWork_TrueForRest = m_nodes[ipos].type;
        }

       /// <summary>
       /// 다음 경계선을 찾아냄
       /// </summary>
       /// <param name="ipos"></param>
       /// <param name="timeticks_of_border"></param>
       /// <param name="bFalseForWork_TrueForRest"></param>
       /// <returns></returns>
        public bool NextBorder(ref int ipos, out long timeticks_of_border, out bool bFalseForWork_TrueForRest)
        {
            // The index is advanced before reading, so passing -1 yields node 0. Returns false
            // past the last node.
            ipos = ipos + 1;
            if (m_nodes == null || ipos >= m_nodes.Count)
            {
                timeticks_of_border = 0;
                bFalseForWork_TrueForRest = false;
                return false;
            }
            else
            {
                timeticks_of_border = m_nodes[ipos].timeticks;
                bFalseForWork_TrueForRest = m_nodes[ipos].type;
                return true;
            }
        }
      
        /// <summary>
        /// 같은 특성을 가진 구간들을 리스트로 리턴
        /// </summary>
        public void GetPeriodList(out List<Period> spans)
        {
            spans = new List<Period>();
            if (m_nodes == null || m_nodes.Count == 0)
            {
                spans.Add(new Period(0, 60 * 24, false));
            }
            else
            {
                // Time before the first node is work and gets its own period.
                if (m_nodes[0].timeticks > 0)
                {
                    spans.Add(new Period(0, CalConvert.TicksToTime1440(m_nodes[0].timeticks, true), false));
                }
              
                //각 노드부터 다음 노드까지를 하나의 구간으로 만든다.
                for (int i = 0; i < m_nodes.Count; i++)
                {
                    if (i < m_nodes.Count - 1)
                    {
                        spans.Add(new Period(CalConvert.TicksToTime1440(m_nodes[i].timeticks, false), CalConvert.TicksToTime1440(m_nodes[i + 1].timeticks, true), m_nodes[i].type));
                    }
                    else
                    {
                        //  마지막 노드는 자정(1440)까지의 구간
                        if (m_nodes[i].timeticks < CalConvert._1dayticks)
                        {
                            spans.Add(new Period(CalConvert.TicksToTime1440(m_nodes[i].timeticks, false), 60 * 24, m_nodes[i].type));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 시각에서 시각을 뺌, timeA - timeB를 리턴(워킹타임 기준)
        /// </summary>
        public long TimeMinusTime(long timeticksA, long timeticksB)
        {
            // This is a difference in work count, so rest in between is not counted. With a
            // 12:00-13:00 rest, 14:00 minus 11:00 gives 2 hours.
            return TimeToWork(timeticksA) - TimeToWork(timeticksB);
        }

        /// <summary>
        /// 시각에서 시간 길이를 더함. timeA + duration를 리턴
        /// </summary>
        public long TimePlusDuration(long timeticks, long duration, bool bEarly_or_Late)
        {
            // With a 12:00-13:00 rest, 11:00 plus 1 hour gives 12:00 early and 13:00 late.
            return WorkToTime(TimeToWork(timeticks) + duration, bEarly_or_Late);
        }

        #region implementing 'object'
       /// <summary>
       /// 노드의 시각과 종류를 비교
       /// </summary>
       /// <param name="obj"></param>
       /// <returns></returns>
        public override bool Equals(object obj)
       {
           if (obj == null || obj.GetType() != this.GetType())
           {
               return false;
           }
           if (ReferenceEquals(this, obj))
           {
               return true;
           }
           C1DayPattern ano = (C1DayPattern)obj;
          
           // Only completed patterns compare equal, and two never-completed patterns match only by
           // reference. workticks are skipped because they follow from times and types.
           if (m_records == null && ano.m_records == null && m_nodes != null && ano.m_nodes != null)
           {
               if (m_nodes.Count == ano.m_nodes.Count)
               {
                   for (int i = 0; i < this.m_nodes.Count; i++)
                   {
                       if (this.m_nodes[i].timeticks != ano.m_nodes[i].timeticks)
                       {
                           return false;
                       }
                       if (this.m_nodes[i].type != ano.m_nodes[i].type)
                       {
                           return false;
                       }
                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           else
           {
               return false;
           }
        }
      
       /// <summary>
       /// 해시테이블 기준은 타임틱해시
       /// </summary>
       /// <returns></returns>
        public override int GetHashCode()
        {
            // Built only from node times and count, so patterns equal under Equals hash alike.
            // Earlier nodes shift out, so only the last nodes weigh in.
            int hashvalue = 0;
            if (m_nodes == null)
            {
                return hashvalue;
            }
            for (int i = 0; i < m_nodes.Count; i++)
            {
                hashvalue = (hashvalue << 3) | ((int)m_nodes[i].timeticks);
            }
            hashvalue = (hashvalue << 3) | m_nodes.Count;
            return hashvalue;
        }
        #endregion

       /// <summary>
       /// 구간의 시작 또는 끝을 나타내는 레코드. 같은 id의 시작과 끝이 쌍을 이룬다.
       /// </summary>
        private class _RECORD : IComparable, ICloneable
        {
            public int _id;
            public int _time;
            public bool _bwork_rest;    //_bwork_rest : 휴식 여부
            public bool _bstart_finish; //_bstart_finish : Start or Finish - Start(false),Finish(true)
          
            public _RECORD(int id, int time, bool bwork_rest ,bool bstart_finish)
            {
                this._id = id;
                this._time = time;
                this._bwork_rest = bwork_rest;
                this._bstart_finish = bstart_finish;
            }
          
            public int CompareTo(object obj)
            {
                _RECORD ano = (_RECORD)obj;
               //두 Record의 시간이 같은 경우
                if (this._time == ano._time)
                {
                    //두 Record의 Start_Finish가 같은 경우
                    if (this._bstart_finish == ano._bstart_finish)
                    {
                        return 0;
                    }
                    //두 Record의 Start_Finish가 다른 경우 (false then -1 / ture then 1)
                    //first < second : -1,     Start < Finish
                    if (this._bstart_finish == false)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
               //두 Record의 시간이 다른 경우
                else
               {
                    if (this._time < ano._time)
                    {
                        return -1;
                    }
                    //first > second : 1
                    else
                    {
                        return 1;
                    }
                }   
            }
          
            //현재 개체의 복제본을 만드는 데 사용됨
           
            public object Clone()
            {
                return new _RECORD(this._id, this._time, this._bwork_rest, this._bstart_finish);
            }
        }

       /// <summary>
       /// 근무/휴식이 바뀌는 지점. timeticks는 그 시각, workticks는 그 시각까지의 근무시간, type은 이후 구간의 종류(true이면 휴식).
       /// </summary>
        internal class _NODE : ICloneable
       {
            public long timeticks;
            public long workticks;
            public bool type;

            public _NODE()
            {
                this.timeticks = 0;
                this.workticks = 0;
                this.type = false;
            }

            public _NODE(long _timeticks, long _workticks, bool _type)
            {
                this.timeticks = _timeticks;
                this.workticks = _workticks;
                this.type = _type;
            }

            public object Clone()
            {
                return new _NODE(this.timeticks, this.workticks, this.type);
            }
        }

       /// <summary>
       /// 근무시간과 휴식시간 정보를 파악하기 위한 구간 클래스
       /// </summary>
        public class Period
        {
            public int timeFrom;                // 0~1439
            public int timeTo;                  // 1~1440
            public bool bFalseForWork_TrueForRest;  // False for work, True for rest
          
            public Period(int timeFrom_0To1439, int timeTo_1To1440, bool _bFalseForWork_TrueForRest)
            {
                this.timeFrom = timeFrom_0To1439;
                this.timeTo = timeTo_1To1440;
                this.bFalseForWork_TrueForRest = _bFalseForWork_TrueForRest;
            }
          
            public Period()
            {
            }
        }
    }
}
