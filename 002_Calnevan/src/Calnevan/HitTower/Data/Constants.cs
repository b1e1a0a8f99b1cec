/*
 * Integer IDs of the sub-scenes, passed as the target when a sub-scene exits, as the difficulty
 * and result screens' buttons do.
 */
namespace Calnevan.HitTower.Data
{
	/// <summary>
		/// Constants.
	/// </summary>
	public class Constants
	{
		public const int SUBSCENE_MENU = 0;

		public const int SUBSCENE_RANKING = 1;

		public const int SUBSCENE_DIFFICULTY = 2;

        public const int SUBSCENE_GAME = 3;

        public const int SUBSCENE_RESULT = 4;

		public const int SUBSCENE_SETTINGS = 5;

		public const int SUBSCENE_TUTORIAL = 6;
	}

}
