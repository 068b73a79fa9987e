/*
 * Stores a sequence of (mode, seconds) pairs with a separate count and a cursor, plus a shared
 * item separator string.
 */
using System.Collections.Generic;

namespace FlyClock
{
    public class cdinfo
    {
        public int mode;
        public int sec;

        public cdinfo(int m , int s)
        {
            mode = m;
            sec = s;
        }
    }

    public class cdinfolist
    {
        public List<cdinfo> m_cdinfolist;

        /// <summary>
        /// Counts Add calls; since the list is public, it matches the list's Count only while
        /// entries go through Add and reset.
        /// </summary>
        public int length;
        /// <summary>
        /// Starts at -1, before the first entry; nothing here moves it.
        /// </summary>
        public int index;

        public cdinfolist()
        {
            m_cdinfolist = new List<cdinfo>();

            length = 0;
            index = -1;
        }

        public void Add(int mode , int sec)
        {
            m_cdinfolist.Add(new cdinfo(mode, sec));

            length++;
        }

        public void reset()
        {
            for (int i = m_cdinfolist.Count - 1; i >= 0; i--)
            {
                m_cdinfolist.RemoveAt(i);
            }
            m_cdinfolist.Clear();

            length = 0;
            index = -1;
        }
    }

    public class commonData
    {
        public static string ItemSpStr = "<*>";
    } 

}
