/*
 * Holds a level number and two experience values.
 */
using UnityEngine;

namespace BookGame
{
	public class LevelData
	{
		public int level;
		public int exp_pre_quest;
		public int next_level_exp;
	}
}
