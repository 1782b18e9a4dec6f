/*
 * Each frame copies the spectrum and waveform of one channel of this object's audio into arrays of
 * length samples, and averages the spectrum into bass, mid and high bands. frequency takes the
 * clip's sample rate while a clip is playing or part-way through. The averages stay zero until it
 * is set. Other code reads the arrays through DATA and SPECTRUM.
 */
using UnityEngine;

public class MusicDataCollector : MonoBehaviour
{
	/// <summary>
	/// Length of both buffers; GetSpectrumData needs a power of two from 64 to 8192.
	/// </summary>
	public int samples = 256;
	public int channel = 0;
	public int frequency = 0;
	public FFTWindow window;
	
	public float AvarageBass = 0;
	public float AvarageMedium = 0;
	public float AvarageHigh = 0;
	
	private float[] data;
	private float[] spectrum;
	
	public float[] DATA
	{
		get { return data; }
	}
	
	public float[] SPECTRUM
	{
		get { return spectrum; }
	}
	
	// Use this for initialization
	void Start ()
	{
		data = new float[samples];
		spectrum = new float[samples];
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Both calls fill the existing arrays in place, so samples must be set before Start
		// allocates them.
		this.audio.GetSpectrumData(spectrum, channel, window);
		this.audio.GetOutputData(data, channel);
		
		if(this.audio.clip != null && (this.audio.isPlaying || (this.audio.time < this.audio.clip.length && this.audio.time > 0)))
		{
			frequency = this.audio.clip.frequency;
		}
		else if(data[0] != 0 || spectrum[0] != 0 || AvarageBass != 0 || AvarageMedium != 0 || AvarageHigh != 0)
		{
			// Once the clip has stopped, the buffers are cleared so readers see silence; the test
			// above skips the clear when index 0 and all averages are already zero.
			System.Array.Clear(data, 0, data.Length);
			System.Array.Clear(spectrum, 0, spectrum.Length);
		}
		
		if(frequency != 0)
		{
			GetAvarages();
		}
		else
		{
			if(AvarageBass != 0 || AvarageMedium != 0 || AvarageHigh != 0)
			{
				AvarageBass = 0;
				AvarageMedium = 0;
				AvarageHigh = 0;
				System.Array.Clear(data, 0, data.Length);
				System.Array.Clear(spectrum, 0, spectrum.Length);
			}
		}
	}
	
	private void GetAvarages()
	{
		int amountBass = 0;
		int amountMedium = 0;
		int amountHigh = 0;
        
		float sumaBass = 0;
		float sumaMedium = 0;
		float sumaHigh = 0;
    		
		// The bins share 0 Hz to half the sample rate. At 44100 Hz and 256 bins each is 86 Hz wide:
		// bass is bins 0–3, mid 4–27 and high 28–111, and the loop stops at bin 112 (9647 Hz).
		float hz = frequency / 2f / spectrum.Length;
		// Bands are tested in rising order, so each bin counts toward the first band whose upper
		// edge it does not pass.
		for (int i = 0; i < spectrum.Length; i++) 
		{
			float freq = i * hz;

			if(freq <= 300)
			{
				sumaBass += spectrum[i];
				amountBass ++;
			}
			else if(freq <= 2400)
			{
				sumaMedium += spectrum[i];
				amountMedium ++;
			}
			else if (freq <= 9600)
			{
				sumaHigh += spectrum[i];
				amountHigh ++;
			}
			else 
			{
				break;
			}
		}
		
		// Each average is the plain mean of its band's bins. With the numbers above, bass divides
		// by 4, mid by 24 and high by 84.
		AvarageBass = sumaBass/amountBass;
		AvarageMedium = sumaMedium/amountMedium;
		AvarageHigh = sumaHigh/amountHigh;
	}
}
