using System;
using UnityEngine;

namespace Nes3D
{
    /// <summary>
    /// Plays the core's mono samples on every output channel at the Volume setting.
    /// </summary>
    public class Speaker : MonoBehaviour
    {
        float[] samples = new float[0];

        void OnAudioFilterRead(float[] data, int channels)
        {
            int count = data.Length / channels;
            if (samples.Length != count)
                samples = new float[count];
            // Silence when no engine runs yet; samples past what the core wrote stay silent too.
            int read = Engine.Ins == null ? 0 : Engine.Ins.ReadAudioData(samples);
            float volume = SettingManager.Ins.Volume;
            for (int i = 0; i < count; ++i)
            {
                float s = i < read ? samples[i] * volume : 0;
                for (int c = 0; c < channels; ++c)
                    data[i * channels + c] = s;
            }
        }
    }
}
