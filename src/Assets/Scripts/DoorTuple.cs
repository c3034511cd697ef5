using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The two ends of a castle door pair. The first marker of a tag creates the pair with its own
    /// end; the second marker of that tag sets Door2.
    /// </summary>
    public class DoorTuple
    {
        private Vector2 _door1;

        public DoorTuple(Vector2 door1, Vector2 door2)
        {
            _door1 = door1;
            Door2 = door2;
        }

        public Vector2 Door2 { get; set; }
    }
}
