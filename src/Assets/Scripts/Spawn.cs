/*
 * Carries what is needed to place one character: type, start position, facing, whether it appears
 * at once, and optional placement flags.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Spawn
    {
        public Character.Type type;
        public bool facingRight;
        public Vector2 startPosition;
        public string spawnStringType;
        public bool spawnNow;
        public bool rotated90;
        public bool flippedY;
        public int tag;
        /// <summary>
        /// Only these four fields are set; the rest keep their defaults until assigned.
        /// </summary>
        public Spawn(Vector2 startPositionIn, Character.Type typeIn, bool facingRightIn, bool spawnNowIn)
        {
            startPosition = startPositionIn;
            type = typeIn;
            facingRight = facingRightIn;
            spawnNow = spawnNowIn;
        }
    }
}
