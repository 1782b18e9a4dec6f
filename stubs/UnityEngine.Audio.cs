// Stand-in for the Unity engine (UnityEngine, 4.x script API): audio. WWW decodes local song files
// (WAV with NAudio, MP3 with NLayer, OGG with NVorbis) into samples; an AudioSource plays through them
// on the frame clock, and its output and spectrum data are read from what it has played. No sound
// reaches a device.
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Dsp;
using NAudio.Wave;
using StandIn;

namespace UnityEngine
{
	public enum FFTWindow { Rectangular, Hamming, Hanning, BlackmanHarris }

	public class AudioClip : Object
	{
		internal float[] samples = new float[0];
		internal int channels = 1;
		public int frequency;
		public bool isReadyToPlay;

		internal int frames { get { return samples.Length / channels; } }
		public float length { get { return frequency == 0 ? 0 : (float)frames / frequency; } }
	}

	public class WWW
	{
		readonly string url;
		AudioClip clip;

		public WWW(string url)
		{
			this.url = url;
		}

		// A file that cannot be decoded gives a clip that never gets ready, and an error line.
		public AudioClip audioClip
		{
			get
			{
				if (clip == null)
				{
					string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
					clip = new AudioClip();
					clip.name = Path.GetFileNameWithoutExtension(path);
					try
					{
						Decode(path, clip);
						clip.isReadyToPlay = true;
					}
					catch (Exception e)
					{
						Debug.LogError("WWW: " + path + ": " + e.Message);
					}
				}
				return clip;
			}
		}

		static void Decode(string path, AudioClip clip)
		{
			switch (Path.GetExtension(path).ToLowerInvariant())
			{
				case ".mp3":
					using (NLayer.MpegFile mp3 = new NLayer.MpegFile(path))
					{
						ReadAll(clip, mp3.SampleRate, mp3.Channels, mp3.ReadSamples);
					}
					break;
				case ".ogg":
					using (NVorbis.VorbisReader ogg = new NVorbis.VorbisReader(path))
					{
						ReadAll(clip, ogg.SampleRate, ogg.Channels, ogg.ReadSamples);
					}
					break;
				default:
					using (WaveFileReader wav = new WaveFileReader(path))
					{
						ISampleProvider provider = wav.ToSampleProvider();
						ReadAll(clip, wav.WaveFormat.SampleRate, wav.WaveFormat.Channels, (buffer, offset, count) => provider.Read(buffer.AsSpan(offset, count)));
					}
					break;
			}
		}

		static void ReadAll(AudioClip clip, int frequency, int channels, Func<float[], int, int, int> read)
		{
			List<float> all = new List<float>();
			float[] buffer = new float[16384];
			int count;
			while ((count = read(buffer, 0, buffer.Length)) > 0)
			{
				all.AddRange(new ArraySegment<float>(buffer, 0, count));
			}
			clip.samples = all.ToArray();
			clip.channels = channels;
			clip.frequency = frequency;
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip playing;
		double frame;
		public bool isPlaying { get; private set; }
		public float panLevel = 1;

		// Setting a clip stops the source and rewinds it.
		public AudioClip clip
		{
			get { return playing; }
			set
			{
				playing = value;
				Stop();
			}
		}

		public float time { get { return playing == null || playing.frequency == 0 ? 0 : (float)(frame / playing.frequency); } }

		public void Play()
		{
			isPlaying = playing != null && playing.isReadyToPlay;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			frame = 0;
		}

		// Moves on by unscaled frame time; the clip ends at its length and rewinds.
		internal void Advance(float seconds)
		{
			if (isPlaying)
			{
				frame += seconds * playing.frequency;
				if (frame >= playing.frames)
				{
					Stop();
				}
			}
		}

		// The last data.Length samples played on the channel; zeros while not playing.
		public void GetOutputData(float[] data, int channel)
		{
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = Played(i - data.Length, channel);
			}
		}

		float Played(int back, int channel)
		{
			long index = (long)frame + back;
			return isPlaying && index >= 0 ? playing.samples[index * playing.channels + Math.Min(channel, playing.channels - 1)] : 0;
		}

		// Magnitudes of an FFT of the last 2 x spectrum.Length samples after the window, scaled so
		// a full-scale sine reads about 1 in its bin with the rectangular window.
		public void GetSpectrumData(float[] spectrum, int channel, FFTWindow window)
		{
			int size = spectrum.Length * 2, m = (int)Math.Log2(size);
			Complex[] buffer = new Complex[size];
			for (int i = 0; i < size; i++)
			{
				buffer[i].X = (float)(Played(i - size, channel) * Weight(window, i, size));
			}
			FastFourierTransform.FFT(true, m, buffer);
			for (int i = 0; i < spectrum.Length; i++)
			{
				spectrum[i] = 2 * (float)Math.Sqrt(buffer[i].X * buffer[i].X + buffer[i].Y * buffer[i].Y);
			}
		}

		static double Weight(FFTWindow window, int n, int size)
		{
			switch (window)
			{
				case FFTWindow.Hamming: return FastFourierTransform.HammingWindow(n, size);
				case FFTWindow.Hanning: return FastFourierTransform.HannWindow(n, size);
				case FFTWindow.BlackmanHarris: return FastFourierTransform.BlackmanHarrisWindow(n, size);
				default: return 1;
			}
		}
	}
}
