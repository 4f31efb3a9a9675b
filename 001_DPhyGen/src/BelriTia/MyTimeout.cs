/*
 * Measures a millisecond timeout from Start with the wall clock; a timeout of zero or less never
 * expires.
 */
using System;

namespace BelriTia
{
    public class MyTimeout
	{
		int      m_timeout;
		DateTime m_dt = DateTime.Now;
        
        public MyTimeout(int ms)
        {
            Start(ms);
        }

        public void Start(int ms)
		{
            m_timeout = ms;
            m_dt = DateTime.Now;
        }

        public bool Expired()
        {
            TimeSpan ts = DateTime.Now - m_dt;
            return (m_timeout > 0 && ts.TotalMilliseconds > m_timeout);
        }

    }
}
