/*
 * Holds string tags for skeletal animation categories and decides looping by type: only Idle and
 * Move loop.
 */
namespace Seltalia.Crazytv.Client.Visualization.Animation {
	internal static class SkeletalAnimationDefs {
		public const string TAG_IDLE = "idle";
		public const string TAG_WALK = "walk";
		public const string TAG_RUN = "run";
		public const string TAG_DIE = "die";
		public const string TAG_SNEAK = "sneak";

		public static bool isLooped( SkeletalType tType ) {
			switch ( tType ) {
			case SkeletalType.Idle:
			case SkeletalType.Move:
				return true;
			}

			return false;
		}
	}
}
