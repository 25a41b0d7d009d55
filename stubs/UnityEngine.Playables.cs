// Stand-in for Unity's timeline player (UnityEngine.Playables): a director that plays for its duration
// in scaled time, then stops. Nothing is shown.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Component
    {
        /// <summary>Length in seconds; the host sets it.</summary>
        public double duration;
        public double time;
        public PlayState state;

        public void Play()
        {
            time = 0;
            state = PlayState.Playing;
        }

        void Update()
        {
            if (state == PlayState.Playing && (time += Time.deltaTime) >= duration)
                state = PlayState.Paused;
        }
    }
}
