using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Menu screen 1. Lists a music folder as DetailedBox entries: ".." where there is a parent, the
/// subfolders (type 0) and the songs (type 1). A song sets the title, MD5 and clip that SongScreen
/// and GameManager read, then opens the song screen.
/// </summary>
public class SongSelectionScreen : MenuObject
{
	public MenuManager manager;
	public AudioSource remoteSource;
	public Font FontToUse;
	
	private string currentPath;
	private List<GameObject> entries = new List<GameObject>();
	
	void Update ()
	{
		CheckTouch();
		
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			manager.PreviousScreen ();
		}
	}
	
	public override void Started ()
	{
		// The first visit shows the phone's music folder; later ones show the last folder opened.
		if(currentPath == null)
		{
			currentPath = AndPlug.GetDefaultMusicDir();
		}
		ShowFolder(currentPath);
	}
	
	/// <summary>
	/// The screen deactivates at once, which is what MenuManager waits for.
	/// </summary>
	public override void Ended ()
	{
		ClearEntries();
		this.gameObject.SetActive(false);
	}
	
	private void ShowFolder(string path)
	{
		ClearEntries();
		currentPath = path;
		try
		{
			DirectoryInfo folder = new DirectoryInfo(path);
			if(folder.Parent != null)
			{
				AddEntry("..", folder.Parent.FullName, 0);
			}
			foreach(DirectoryInfo subfolder in folder.GetDirectories())
			{
				AddEntry(subfolder.Name, subfolder.FullName, 0);
			}
			foreach(FileInfo file in folder.GetFiles())
			{
				string extension = file.Extension.ToLower();
				if(extension == ".mp3" || extension == ".ogg" || extension == ".wav")
				{
					AddEntry(Path.GetFileNameWithoutExtension(file.Name), file.FullName, 1);
				}
			}
		}
		catch(System.Exception)
		{
			// A folder that can't be read shows no entries.
			ClearEntries();
		}
	}
	
	private void AddEntry(string shownName, string path, int type)
	{
		// World distance from camera to objects
		float depth = Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z);
		Vector3 top = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height * 0.85f, depth));
		
		GameObject entry = new GameObject(shownName);
		entry.transform.position = new Vector3(0, top.y - entries.Count * 0.8f, this.transform.position.z);
		entry.transform.parent = this.transform;
		entry.tag = "Selectable";
		entry.AddComponent<MeshRenderer>().material = FontToUse.material;
		TextMesh text = entry.AddComponent<TextMesh>();
		text.anchor = TextAnchor.MiddleCenter;
		text.font = FontToUse;
		text.fontSize = 48;
		text.characterSize = 0.1f;
		entry.AddComponent<BoxCollider>().size = new Vector3(Mathf.Abs(top.x * 2), 0.8f, 1);
		
		DetailedBox box = entry.AddComponent<DetailedBox>();
		box.visualName = text;
		box.path = path;
		box.songName = shownName;
		box.type = type;
		entries.Add(entry);
	}
	
	private void ClearEntries()
	{
		foreach(GameObject entry in entries)
		{
			Destroy(entry);
		}
		entries.Clear();
	}
	
	private void CheckTouch()
	{
		if(Input.touchCount > 0)
		{
			// Only the first touch is read: a tap opens an entry, a moving touch scrolls them.
			RaycastHit hit = new RaycastHit ();
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.GetTouch(0).position), out hit) && hit.collider.tag == "Selectable")
				{
					DetailedBox box = hit.collider.GetComponent<DetailedBox>();
					if(box != null && box.type == 0)
					{
						ShowFolder(box.path);
					}
					else if(box != null)
					{
						SongPicked(box.path);
					}
				}
			}
			else
			{
				float depth = Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z);
				float delta = Camera.main.ScreenToWorldPoint(new Vector3(0, Input.GetTouch(0).deltaPosition.y, depth)).y - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, depth)).y;
				foreach(GameObject entry in entries)
				{
					entry.transform.Translate(0, delta, 0);
				}
			}
		}
	}
	
	private void SongPicked(string path)
	{
		Global.CurrentSongPlaying = Path.GetFileNameWithoutExtension(path);
		Global.CurrentSongMd5 = MD5.Create().ComputeHash(File.ReadAllBytes(path));
		remoteSource.clip = new WWW("file://" + path).audioClip;
		manager.NextScreen();
	}
}
