/*
 * Holds one GlobalCommandTarget, created with GEnv's static fields, and exposes it read-only.
 */
namespace Tallelio.Guevara
{
	public static partial class GEnv
	{
		private static GlobalCommandTarget _globalCommandTarget = new GlobalCommandTarget();

		public static GlobalCommandTarget GlobalCommandTarget {
			get {return _globalCommandTarget;}
		}
	}
}
