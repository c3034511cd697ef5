using System;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// A position that the save game can write: Vector2 is not serializable, so the stage and
    /// position keys of the saved dictionaries hold this copy of it. Two copies of the same
    /// position are equal, so a key built again from a marker finds its saved entry.
    /// </summary>
    [Serializable]
    public class MyVector2
    {
        private float _x;
        private float _y;

        public MyVector2(Vector2 vector)
        {
            _x = vector.x;
            _y = vector.y;
        }

        public override bool Equals(object obj)
        {
            var other = obj as MyVector2;
            return other != null && _x == other._x && _y == other._y;
        }

        public override int GetHashCode()
        {
            return _x.GetHashCode() * 31 + _y.GetHashCode();
        }
    }
}
