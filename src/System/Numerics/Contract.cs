/*
 * Assertion and precondition methods with empty bodies, so every call compiles but checks nothing.
 */
namespace System.Numerics {
	public class Contract {
		public Contract()
		{

		}

		public static void Assert(bool v)
		{

		}

		public static void Assert(bool v, string s)
		{

		}

		public static void EndContractBlock()
		{

		}

		public static void Requires(bool v)
		{
		}
		
	}
}
