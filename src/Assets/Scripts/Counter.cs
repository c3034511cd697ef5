/*
 * Tracks a current and a maximum life count. GainLife caps the current value at the maximum (max
 * 3, current 2, GainLife(5) gives 3), while LostLife, both constructors and both setters apply no
 * bounds, so the count can go below zero or start above the maximum.
 */
using UnityEngine;


namespace Assets.Scripts
{
    public class Counter
    {
        private int _maxLifes;
        private int _currentLifes;

        public Counter(int lifes)
        {
            this._maxLifes = lifes;
            this._currentLifes = lifes;
        }

        public Counter(int maxLifes, int lifes)
        {
            this._maxLifes = maxLifes;
            this._currentLifes = lifes;
        }

        public int LostLife()
        {
            this._currentLifes--;
            return this._currentLifes;
        }

        public int GainLife(int lifes)
        {
            this._currentLifes += lifes;
            if (this._currentLifes > this._maxLifes)
                this._currentLifes = this._maxLifes;
            return this._currentLifes;
        }

        public int MaxLifes
        {
            get { return this._maxLifes; }
            set { this._maxLifes = value; }
        }

        public int CurrentLifes
        {
            get { return this._currentLifes; }
            set { this._currentLifes = value; }
        }
    }
}
