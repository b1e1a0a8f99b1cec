/*
 * Maps the four scene IDs, 0 to 3, to their scene names and reports INIT as the scene to load
 * first. GetSceneList builds a new dictionary on each call. Dictionary.Add throws on a repeated
 * key, so two of these IDs set to the same number would make the call fail.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calnevan.HitTower {
	public class HitTowerSceneInfo : ISceneInfo {
		
		public static int INIT = 0;
		public static int SPLASHSCREEN = 1;
		public static int START_SCREEN = 2;
		public static int GAME_STAGE = 3;
		
		public HitTowerSceneInfo()
		{
		}

		public Dictionary<int, Calnevan.Core.GameScene> GetSceneList()
		{
			Dictionary<int, Calnevan.Core.GameScene> sceneList =
				new Dictionary<int, Calnevan.Core.GameScene>();
			
			sceneList.Add(INIT, new Calnevan.Core.GameScene (
				INIT,
				"InitScene")
			);
			
			sceneList.Add (SPLASHSCREEN, new Calnevan.Core.GameScene (
				SPLASHSCREEN,
				"SplashscreenScene"
				)
			);
			
			sceneList.Add (START_SCREEN, new Calnevan.Core.GameScene (
				START_SCREEN,
				"StartScreenScene"
				)
			);
			
			sceneList.Add(GAME_STAGE, new Calnevan.Core.GameScene (
				GAME_STAGE,
				"GameScene"
				)
			);
			
			return sceneList;
		}

		public int FirstSceneID {
			get { return INIT; }
		}
		
		
	}
}
