/*
 * Base for timed cutscene screens. Each subclass implements Update, which takes the frame's
 * elapsed seconds and returns an int, and reads or rewinds SceneTime to steer its script. The
 * helper overloads shift a sprite, an animator or a plain value by velocity times dt.
 */
namespace Assets.Scripts
{
    public abstract class TheaterScreen
    {
        private float _accumulator = 0;
        private float _sceneTime = 0;

        public float SceneTime
        {
            get { return _sceneTime; }
            set { _sceneTime = value; }
        }

        /// <summary>
        /// Line-break and spacing pieces that subclasses join between text lines when they build
        /// screen text.
        /// </summary>
        internal string _doubleReturn = "\n\n";
        internal string _doubleSpace = "  ";
        internal string _singleReturn = "\n";
        internal string _tripleReturn = "\n\n\n";

        public TheaterScreen(int scene)
        {
        }

        /// <summary>
        /// Moves the transform by velocity times dt on x and y and keeps z. For example, dt 0.02
        /// with velocityX 250 shifts x by 5.
        /// </summary>
        internal void MoveToThisVelocity(float dt, ref tk2dSpriteAnimator animator, float velocityX, float velocityY)
        {
            animator.transform.position = new UnityEngine.Vector3(animator.transform.position.x + dt * (velocityX),
                animator.transform.position.y + dt * (velocityY), animator.transform.position.z);
        }

        internal void MoveToThisVelocity(float dt, ref tk2dSprite sprite, float velocityX, float velocityY)
        {
            sprite.transform.position = new UnityEngine.Vector3(sprite.transform.position.x + dt * (velocityX),
                sprite.transform.position.y + dt * (velocityY), sprite.transform.position.z);
        }

        internal void MoveToThisVelocity(float dt, ref float position, float velocity)
        {
            position = position + dt * (velocity);
        }

        public abstract int Update(float deltaTime);
    }
}
