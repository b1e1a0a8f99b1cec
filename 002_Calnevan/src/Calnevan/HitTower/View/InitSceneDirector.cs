/*
 * Boot director: it supplies HitTowerSceneInfo and, on start, goes straight to the game stage,
 * bypassing the splash and start screens.
 */
using UnityEngine;

namespace Calnevan.HitTower.View {
	public class InitSceneDirector : Calnevan.Core.SceneDirector {
		
		protected override ISceneInfo GetSceneInfo ()
		{
			return new HitTowerSceneInfo ();
		}

		protected override void SceneOnAwake ()
		{
		}

		protected override void SceneOnStart ()
		{
			GoToScene(HitTowerSceneInfo.GAME_STAGE);
		}
	}
}
