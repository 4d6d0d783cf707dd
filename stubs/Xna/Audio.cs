// A plain stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): the XACT files must be
// there, and a cue that plays prints "frame N: sound NAME" instead of sounding.
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile) => File.OpenRead(ContentManager.PathOf(settingsFile)).Dispose();

        public void Update() { }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) =>
            File.OpenRead(ContentManager.PathOf(nonStreamingWaveBankFilename)).Dispose();
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) => File.OpenRead(ContentManager.PathOf(filename)).Dispose();

        public Cue GetCue(string name) => new Cue(name);
    }

    public class Cue
    {
        readonly string name;

        internal Cue(string name) => this.name = name;

        public void Play() => Frames.Print(" sound " + name);

        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }
    }

    public class AudioListener { }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
    }
}
