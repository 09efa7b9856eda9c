using Microsoft.Xna.Framework.Audio;

namespace IceNine
{
    /// <summary>
    /// Plays one sound effect with no more than maxInstances of it sounding at once; a play
    /// while all are sounding is dropped.
    /// </summary>
    public class SFXTracker
    {
        SoundEffectInstance[] instances;

        public SFXTracker(SoundEffect soundEffect, int maxInstances)
        {
            instances = new SoundEffectInstance[maxInstances];
            for (int i = 0; i < maxInstances; i++)
                instances[i] = soundEffect.CreateInstance();
        }

        public void Play()
        {
            foreach (SoundEffectInstance instance in instances)
            {
                if (instance.State == SoundState.Stopped)
                {
                    instance.Play();
                    return;
                }
            }
        }
    }
}
