/*
 * Holds an achievement id and its step count as a simple data record.
 */
using UnityEngine;

namespace doodleRope
{
    public class AchievementData
    {
        public string id;
        public int steps;

        public AchievementData(string id, int steps)
        {
            this.id = id;
            this.steps = steps;
        }
    }
}
