/*
 * Carries a command code and its arguments between pipe ends; the constructors take one to four
 * arguments, and the default leaves an empty, non-null argument array.
 */
namespace BelriTia
{
	public class PipeMsg
	{
		public int      m_cmd = 0;
		public object[] m_args = new object[0];

		public PipeMsg()
		{
		}

		public PipeMsg(int cmd, object arg1)
		{
			m_cmd  = cmd;
			m_args = new object[] { arg1 };
		}

		public PipeMsg(int cmd, object arg1, object arg2)
		{
			m_cmd = cmd;
			m_args = new object[] { arg1, arg2 };
		}

		public PipeMsg(int cmd, object arg1, object arg2, object arg3)
		{
			m_cmd = cmd;
			m_args = new object[] { arg1, arg2, arg3 };
		}

		public PipeMsg(int cmd, object arg1, object arg2, object arg3, object arg4)
		{
			m_cmd = cmd;
			m_args = new object[] { arg1, arg2, arg3 , arg4};
		}
	}
}
