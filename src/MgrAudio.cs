/*
 * Loads clips from Resources by name and plays them through AudioSource components added to this
 * object. Play reuses one source per name kept in _Sources, while MultPlay adds a fresh source on
 * each call to _MultSources. Stop and IsPlaying reach both kinds through Sources, and Clear
 * destroys every source.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the clips under Resources by name: one source per name for Play, a new source for each
/// MultPlay.
/// </summary>
public class MgrAudio : MonoBehaviour
{
	private Dictionary<string, AudioSource> _Sources = new Dictionary<string, AudioSource>();
	private List<AudioSource> _MultSources = new List<AudioSource>();

	/// <summary>
	/// Playing a name again restarts its source.
	/// </summary>
	public AudioSource Play(string name, bool loop = false, float volume = 1, float pitch = 1)
	{
		AudioSource source;
		// A cached source that was destroyed compares equal to null in Unity, so it is recreated
		// rather than reused.
		if (!_Sources.TryGetValue(name, out source) || source == null)
		{
			source = CreateSource(name);
			_Sources[name] = source;
		}
		source.loop = loop;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		return source;
	}

	/// <summary>
	/// Plays alongside any source already playing the name; finished sources are dropped.
	/// </summary>
	public AudioSource MultPlay(string name, float volume = 1, float pitch = 1)
	{
		// FindAll returns a copy, so removing entries from _MultSources inside this loop is
		// allowed; finished sources are pruned only when MultPlay runs.
		foreach (AudioSource done in _MultSources.FindAll(s => s == null || !s.isPlaying))
		{
			if (done != null)
			{
				Destroy(done);
			}
			_MultSources.Remove(done);
		}
		AudioSource source = CreateSource(name);
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		_MultSources.Add(source);
		return source;
	}

	public void Stop(string name)
	{
		foreach (AudioSource source in Sources(name))
		{
			source.Stop();
		}
	}

	public bool IsPlaying(string name)
	{
		return Sources(name).Exists(s => s.isPlaying);
	}

	public void Clear()
	{
		foreach (AudioSource source in _Sources.Values)
		{
			if (source != null)
			{
				source.Stop();
				Destroy(source);
			}
		}
		foreach (AudioSource source in _MultSources)
		{
			if (source != null)
			{
				source.Stop();
				Destroy(source);
			}
		}
		_Sources.Clear();
		_MultSources.Clear();
	}

	private AudioSource CreateSource(string name)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>(name);
		// A missing clip is only logged, and the source is still returned and, in Play, cached.
		if (source.clip == null)
		{
			Debug.LogError("No audio clip " + name);
		}
		return source;
	}

	private List<AudioSource> Sources(string name)
	{
		// MultPlay sources are matched by their loaded clip's name rather than a stored key, so
		// one whose clip failed to load never matches.
		List<AudioSource> list = _MultSources.FindAll(s => s != null && s.clip != null && s.clip.name == name);
		AudioSource source;
		if (_Sources.TryGetValue(name, out source) && source != null)
		{
			list.Add(source);
		}
		return list;
	}
}
