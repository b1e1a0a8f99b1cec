/*
 * Holds the string key for the die event; the value is the same text as the constant's name.
 */
using UnityEngine;

namespace Calnevan.HitTower.Events {
	public class EventKeys  {
		public const string ON_DIE = "ON_DIE";
	}
}
