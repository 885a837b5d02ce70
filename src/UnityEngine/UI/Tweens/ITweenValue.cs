namespace UnityEngine.UI.Tweens
{
    /// <summary>
    /// A value tween driven by completion percentage.
    /// </summary>
    internal interface ITweenValue
    {
        /// <summary>
        /// Receives the tween progress, normally from 0 to 1.
        /// </summary>
        void TweenValue(float floatPercentage);

        /// <summary>
        /// Ignore Timescale
        /// </summary>
        bool ignoreTimeScale { get; }

        /// <summary>
        /// Duration of the tween
        /// </summary>
        float duration { get; }

        /// <summary>
        /// Valid target for the animation
        /// </summary>
        /// <returns></returns>
        bool ValidTarget();

        /// <summary>
        /// When the tween was completed.
        /// </summary>
        void Finished();
    }
}
