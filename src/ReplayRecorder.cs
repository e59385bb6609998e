/*
 * Samples named transforms into a Film while recording is on, driven from LateUpdate or
 * FixedUpdate, and stores only actors whose transform changed unless told otherwise. Playback
 * evaluates a film and writes each entry to the separately registered playback actor with the same
 * name. Export writes the film as JSON with short hex actor keys and per-axis values that are left
 * out when unchanged; import rebuilds full transforms by carrying forward earlier values. Actors
 * must be added before StartRecording, which reads actors.Count, and StartRecording must run
 * before capture, since it creates lastFrames and a fresh film.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplayRecorder : MonoSingleton<ReplayRecorder>
{
	/// <summary>
	/// Calls skipped between stored frames: 0 stores every call and 2 stores every third. Negative
	/// values act as 0.
	/// </summary>
	public int frameSkipCount;
	/// <summary>
	/// When set, every actor goes into every stored frame even if unchanged.
	/// </summary>
	public bool recordAllFrames;
	/// <summary>
	/// When set, export writes all ten values for each stored actor instead of only those that
	/// differ from its previous export.
	/// </summary>
	public bool exportAllFrames;
	/// <summary>
	/// Picks FixedUpdate with the fixed step, or LateUpdate with the frame delta, as the capture
	/// driver.
	/// </summary>
	public bool useFixedUpdate;
	bool firstFrameRecorded;
	
	public bool IsRecording {get; private set;}
	
	Film film;
	/// <summary>
	/// Transforms sampled while recording, keyed by the name that identifies them inside films.
	/// </summary>
	Dictionary<string, Actor> actors;
	/// <summary>
	/// Transforms that playback writes to, matched by name, so a replay can drive different objects
	/// than the recorded ones.
	/// </summary>
	Dictionary<string, Actor> playbackActors;
	/// <summary>
	/// The last stored transform per actor, which is the baseline for change detection during
	/// capture.
	/// </summary>
	Dictionary<string, Film.TransformInfo> lastFrames;
	float currentTime;
	/// <summary>
	/// Time from skipped calls, folded into currentTime at the next stored frame so frame times
	/// stay real.
	/// </summary>
	float accumulatedDelta;

	public class Actor
	{
		public Transform transform;
		public bool ignorePosition;
		public bool ignoreRotation;
		public bool ignoreScale;
	}

	public void AddActor(string name, Transform t, bool ignorePosition = false, bool ignoreRotation = false, bool ignoreScale = false)
	{
		if(actors == null)
			actors = new Dictionary<string, Actor>();

		// A name already present is ignored, so the first transform registered under it stays.
		if(!actors.ContainsKey(name))
		{
			Actor a = new Actor();
			a.transform = t;
			a.ignorePosition = ignorePosition;
			a.ignoreRotation = ignoreRotation;
			a.ignoreScale = ignoreScale;
			actors.Add(name, a);
		}
	}

	public void RemoveActor(string name)
	{
		if(actors != null && actors.ContainsKey(name))
			actors.Remove(name);
	}

	public void AddPlaybackActor(string name, Transform t, bool ignorePosition = false, bool ignoreRotation = false, bool ignoreScale = false)
	{
		if(playbackActors == null)
			playbackActors = new Dictionary<string, Actor>();

		// As with AddActor, a duplicate name keeps the earlier transform.
		if(!playbackActors.ContainsKey(name))
		{
			Actor a = new Actor();
			a.transform = t;
			a.ignorePosition = ignorePosition;
			a.ignoreRotation = ignoreRotation;
			a.ignoreScale = ignoreScale;
			playbackActors.Add(name, a);
		}
	}

	public void RemovePlaybackActor(string name)
	{
		if(playbackActors != null && playbackActors.ContainsKey(name))
			playbackActors.Remove(name);
	}

	/// <summary>
	/// Counts capture calls since StartRecording, stored or skipped; call 0 always samples the real
	/// transforms.
	/// </summary>
	int frameCount = 0;
	public void StartRecording()
	{
		// Make sure we have a lastFrames dict
		if(lastFrames == null)
		{
			lastFrames = new Dictionary<string, Film.TransformInfo>(actors.Count*2);
		}
		else
		{
			// Clearing the baselines makes the first frame of the new film store every actor in
			// full.
			lastFrames.Clear();
		}

		// Set up a new film
		film = new Film();
		currentTime = 0;
		accumulatedDelta = 0;
		frameCount = 0;
		IsRecording = true;
	}

	public void PauseRecording()
	{
		IsRecording = false;
	}

	public void ResumeRecording()
	{
		// Resumes only once StartRecording has run, since capture needs lastFrames; the film, time
		// and frame count carry on where they stopped.
		if(lastFrames != null)
			IsRecording = true;
	}

	public Film StopRecording()
	{
		IsRecording = false;
		// This is the same object capture writes to, so resuming after a stop keeps adding frames
		// to it.
		return film;
	}

	public void PlayAt(Film film, float time, bool lerp = true)
	{
		// The lerp flag is passed straight to Film.Evaluate.
		var frame = film.Evaluate(time, lerp);
		
		// Nothing in the scene changes for a frame without transform data.
		if(frame.changedTransforms == null)
			return;

		foreach(var kvp in frame.changedTransforms)
		{
			Actor actor;
			// Entries with no matching playback actor are skipped, and ignored components keep
			// their current scene values.
			if(playbackActors.TryGetValue(kvp.Key, out actor))
			{
				Transform t = actor.transform;
				if(!actor.ignorePosition)
					t.position = kvp.Value.position;

				if(!actor.ignoreRotation)
					t.rotation = kvp.Value.rotation;

				if(!actor.ignoreScale)
					t.localScale = kvp.Value.localScale;
			}
		}
	}

	/// <summary>
	/// Plays back a frame by the specified frame index.
	/// </summary>
	/// <param name="film">Film.</param>
	/// <param name="index">Frame index.</param>
	public void PlayAt(Film film, int index)
	{
		// Looks the frame up by index through EvaluateInt; each entry is then applied exactly as
		// in the time-based overload.
		var frame = film.EvaluateInt(index);

		foreach(var kvp in frame.changedTransforms)
		{
			Actor actor;
			if(playbackActors.TryGetValue(kvp.Key, out actor))
			{
				Transform t = actor.transform;
				if(!actor.ignorePosition)
					t.position = kvp.Value.position;

				if(!actor.ignoreRotation)
					t.rotation = kvp.Value.rotation;

				if(!actor.ignoreScale)
					t.localScale = kvp.Value.localScale;
			}
		}
	}

	public bool GetTransformInfoAt(Film film, string actorName, float time, out Film.TransformInfo transformInfo)
	{
		// Returns false when the evaluated frame holds no entry for actorName.
		return film.Evaluate(time).changedTransforms.TryGetValue(actorName, out transformInfo);
	}

	public string ExportFilmAsJSON(Film film)
	{
		// The output is a JSON array with one [time, {key: values}] entry per frame that has
		// something to write, followed by an array of actor names. A name's index, written in
		// hexadecimal, is its key in the frames.
		var root = new List<object>(4);
		var initialCapacity = (actors != null ? actors.Count : 0)*2;
		var nameMapping = new Dictionary<string, string>(initialCapacity);
		var lastFrameMapping = new Dictionary<string, Film.TransformInfo>(initialCapacity);
		var persistantNames = new List<string>(initialCapacity);

		for(int i = 0, n = film.FrameCount; i < n; i++)
		{
			var frame = film.GetFrame(i);
			var jsonFrame = new List<object>(4);
			jsonFrame.Add(frame.time);
			var writtenActorCount = 0;
			var dict = new Dictionary<string, object>(frame.changedTransforms.Count*2);
			foreach(var kvp in frame.changedTransforms)
			{
				if(!nameMapping.ContainsKey(kvp.Key))
				{
					// The first name seen gets "0" and the eleventh gets "A".
					nameMapping.Add(kvp.Key, nameMapping.Count.ToString("X"));
					persistantNames.Add(kvp.Key);
				}
				// Keys x, y and z hold position, a to d hold rotation x, y, z and w, and i, j and
				// k hold local scale.
				var valDict = new Dictionary<string, object>(18);
				Film.TransformInfo lastFrameInfo;
				var anyTransformChanged = false;
				// On the delta path, only values whose formatted text differs from this actor's
				// last export are written. Frame 0 and an actor's first appearance always write
				// all ten values, which import depends on.
				if(!exportAllFrames && i > 0 && lastFrameMapping.TryGetValue(kvp.Key, out lastFrameInfo))
				{
					anyTransformChanged |= AddIfNecessary("x", valDict, kvp.Value.position.x, lastFrameInfo.position.x);
					anyTransformChanged |= AddIfNecessary("y", valDict, kvp.Value.position.y, lastFrameInfo.position.y);
					anyTransformChanged |= AddIfNecessary("z", valDict, kvp.Value.position.z, lastFrameInfo.position.z);
					anyTransformChanged |= AddIfNecessary("a", valDict, kvp.Value.rotation.x, lastFrameInfo.rotation.x);
					anyTransformChanged |= AddIfNecessary("b", valDict, kvp.Value.rotation.y, lastFrameInfo.rotation.y);
					anyTransformChanged |= AddIfNecessary("c", valDict, kvp.Value.rotation.z, lastFrameInfo.rotation.z);
					anyTransformChanged |= AddIfNecessary("d", valDict, kvp.Value.rotation.w, lastFrameInfo.rotation.w);
					anyTransformChanged |= AddIfNecessary("i", valDict, kvp.Value.localScale.x, lastFrameInfo.localScale.x);
					anyTransformChanged |= AddIfNecessary("j", valDict, kvp.Value.localScale.y, lastFrameInfo.localScale.y);
					anyTransformChanged |= AddIfNecessary("k", valDict, kvp.Value.localScale.z, lastFrameInfo.localScale.z);
					lastFrameMapping[kvp.Key] = kvp.Value;
				}
				else
				{
					valDict.Add("x", kvp.Value.position.x);
					valDict.Add("y", kvp.Value.position.y);
					valDict.Add("z", kvp.Value.position.z);
					valDict.Add("a", kvp.Value.rotation.x);
					valDict.Add("b", kvp.Value.rotation.y);
					valDict.Add("c", kvp.Value.rotation.z);
					valDict.Add("d", kvp.Value.rotation.w);
					valDict.Add("i", kvp.Value.localScale.x);
					valDict.Add("j", kvp.Value.localScale.y);
					valDict.Add("k", kvp.Value.localScale.z);
					if(!lastFrameMapping.ContainsKey(kvp.Key))
					{
						lastFrameMapping.Add(kvp.Key, kvp.Value);
					}
					else
					{
						lastFrameMapping[kvp.Key] = kvp.Value;
					}
					anyTransformChanged = true;
				}

				// An actor with no written value is left out. A frame with no actors is dropped
				// entirely, so the output can have fewer frames than FrameCount.
				if(anyTransformChanged)
				{
					dict.Add(nameMapping[kvp.Key], valDict);
					writtenActorCount++;
				}
			}

			if(writtenActorCount > 0)
			{
				jsonFrame.Add(dict);
				root.Add(jsonFrame);
			}
		}

		// The name table goes last because import reads it from the final element.
		root.Add(persistantNames);

		var json = MiniJSON.Json.Serialize(root);
		System.GC.Collect();
		return json;
	}

	public Film ImportFilmFromJSON(string json)
	{
		// The casts in this method expect MiniJSON to give arrays as List<object>, objects as
		// Dictionary<string, object> and numbers as double.
		var root = MiniJSON.Json.Deserialize(json) as List<object>;

		var film = new Film();

		var lut = root[root.Count - 1] as List<object>;
		var initialCapacity = lut.Count*2;
		var nameMapping = new Dictionary<string, string>(initialCapacity);
		var lastFrameMapping = new Dictionary<string, Film.TransformInfo>(initialCapacity);
		for(int i = 0, n = lut.Count; i < n; i++)
		{
			// This rebuilds the same index-to-hex keys that export produced, so index 10 maps from
			// "A".
			nameMapping.Add(i.ToString("X"), lut[i].ToString());
		}

		for(int i = 0, n = root.Count-1; i < n; i++)
		{
			var frame = new Film.FrameInfo();
			var f = root[i] as List<object>;
			frame.time = (float)(double)f[0];
			var frameActorList = f[1] as Dictionary<string, object>;
			frame.changedTransforms = new Dictionary<string, Film.TransformInfo>(frameActorList.Count*2);
			foreach(var kvp in frameActorList)
			{
				var name = nameMapping[kvp.Key];
				var jsonTransformDict = kvp.Value as Dictionary<string, object>;
				var transformInfo = new Film.TransformInfo();
				Film.TransformInfo lastFrameInfo;
				// An actor's first appearance must carry all ten keys. After that, any absent key
				// reuses that actor's previous decoded value.
				if(i > 0 && lastFrameMapping.TryGetValue(name, out lastFrameInfo))
				{
					float x = GetValueOrUsePrevious("x", jsonTransformDict, lastFrameInfo.position.x),
						y = GetValueOrUsePrevious("y", jsonTransformDict, lastFrameInfo.position.y),
						z = GetValueOrUsePrevious("z", jsonTransformDict, lastFrameInfo.position.z);
					transformInfo.position = new Vector3(x, y, z);
					float a = GetValueOrUsePrevious("a", jsonTransformDict, lastFrameInfo.rotation.x),
						b = GetValueOrUsePrevious("b", jsonTransformDict, lastFrameInfo.rotation.y),
						c = GetValueOrUsePrevious("c", jsonTransformDict, lastFrameInfo.rotation.z),
						d = GetValueOrUsePrevious("d", jsonTransformDict, lastFrameInfo.rotation.w);
					transformInfo.rotation = new Quaternion(a, b, c, d);
					float i2 = GetValueOrUsePrevious("i", jsonTransformDict, lastFrameInfo.localScale.x),
						j = GetValueOrUsePrevious("j", jsonTransformDict, lastFrameInfo.localScale.y),
						k = GetValueOrUsePrevious("k", jsonTransformDict, lastFrameInfo.localScale.z);
					transformInfo.localScale = new Vector3(i2, j, k);
					lastFrameMapping[name] = transformInfo;
				}
				else
				{
					lastFrameInfo = new Film.TransformInfo();
					var x = (float)(double)jsonTransformDict["x"];
					var y = (float)(double)jsonTransformDict["y"];
					var z = (float)(double)jsonTransformDict["z"];
					transformInfo.position = new Vector3(x, y, z);
					var a = (float)(double)jsonTransformDict["a"];
					var b = (float)(double)jsonTransformDict["b"];
					var c = (float)(double)jsonTransformDict["c"];
					var d = (float)(double)jsonTransformDict["d"];
					transformInfo.rotation = new Quaternion(a, b, c, d);
					var i2 = (float)(double)jsonTransformDict["i"];
					var j = (float)(double)jsonTransformDict["j"];
					var k = (float)(double)jsonTransformDict["k"];
					transformInfo.localScale = new Vector3(i2, j, k);
					lastFrameMapping.Add(name, transformInfo);
				}

				frame.changedTransforms.Add(name, transformInfo);
			}
			film.Expose(frame);
		}
		System.GC.Collect();
		return film;
	}

	#region Helper functions
	// Returns true if changed
	bool AddIfNecessary(string key, System.Collections.IDictionary target, float newValue, float previousValue)
	{
		// Compares the values as text in F format, the culture's default decimal count, typically
		// two. So 1.234 against 1.2349 prints 1.23 twice and is skipped, while 1.234 against 1.236
		// differs and is written. The unrounded value is what gets stored.
		string newValueString = string.Format("{0:F}", newValue);
		string previousValueString = string.Format("{0:F}", previousValue);
		if(!newValueString.Equals(previousValueString))
		{
			target.Add(key, newValue);
			return true;
		}
		return false;
	}

	float GetValueOrUsePrevious(string key, Dictionary<string, object> dict, float previousValue)
	{
		object newValue;
		// Falls back to previousValue when the key is absent; a value that is present must be a
		// double.
		if(dict.TryGetValue(key, out newValue))
			return (float)(double)newValue;
		return previousValue;
	}
	#endregion

	void LateUpdate()
	{
		// LateUpdate runs after every Update, so movement made this frame is already in place when
		// it is sampled.
		if(!useFixedUpdate)
		{
			CaptureFrame(false);
		}
	}

	void FixedUpdate()
	{
		if(useFixedUpdate)
		{
			CaptureFrame(true);
		}
	}

	public void CaptureFrame(bool useFixedDeltaTime)
	{
		// Does nothing unless recording, so manual calls while paused are harmless.
		if(IsRecording)
		{
			// Time is summed on every call, skipped or stored. With frameSkipCount 2 and 0.02 s
			// steps, frames are stored at 0.02, 0.08, 0.14 and so on.
			accumulatedDelta += useFixedDeltaTime ? Time.fixedDeltaTime : Time.deltaTime;
			if(frameCount % Mathf.Max(frameSkipCount+1, 1) == 0)
			{
				currentTime += accumulatedDelta;
				accumulatedDelta = 0;

				var frame = new Film.FrameInfo();
				frame.time = currentTime;
				frame.changedTransforms = new Dictionary<string, Film.TransformInfo>(actors.Count*2);
				var anyTransformsChanged = 0;
				foreach(var kvp in actors)
				{
					var transformInfo = new Film.TransformInfo();
					Film.TransformInfo previousTransformInfo;
					var hasPreviousFrame = lastFrames.TryGetValue(kvp.Key, out previousTransformInfo);
					// The first capture takes the real transforms whatever the ignore flags say,
					// so every actor starts with a full baseline.
					if(frameCount == 0)
					{
						transformInfo.position = kvp.Value.transform.position;
						transformInfo.rotation = kvp.Value.transform.rotation;
						transformInfo.localScale = kvp.Value.transform.localScale;
					}
					else
					{
						// Ignored components are held at the last stored value, so they never
						// count as a change.
						transformInfo.position = kvp.Value.ignorePosition && hasPreviousFrame ? previousTransformInfo.position : kvp.Value.transform.position;
						transformInfo.rotation = kvp.Value.ignoreRotation && hasPreviousFrame ? previousTransformInfo.rotation : kvp.Value.transform.rotation;
						transformInfo.localScale = kvp.Value.ignoreScale && hasPreviousFrame ? previousTransformInfo.localScale : kvp.Value.transform.localScale;
					}
					// Once an actor has a baseline, it is stored only when it differs from that
					// baseline. recordAllFrames, or an actor with no baseline, stores the full
					// transform and resets the baseline.
					if(!recordAllFrames && lastFrames.Count > 0 && hasPreviousFrame)
					{
						if(previousTransformInfo != transformInfo)
						{
							frame.changedTransforms.Add(kvp.Key, transformInfo);
							lastFrames[kvp.Key] = transformInfo;
							anyTransformsChanged++;
						}
					}
					else
					{
						frame.changedTransforms.Add(kvp.Key, transformInfo);
						if(!lastFrames.ContainsKey(kvp.Key))
						{
							lastFrames.Add(kvp.Key, transformInfo);
						}
						else
						{
							lastFrames[kvp.Key] = transformInfo;
						}
						anyTransformsChanged++;
					}
				}

				// A capture with no changes adds no frame, yet currentTime has already moved on,
				// so the next stored frame keeps the correct time.
				if(anyTransformsChanged > 0)
				{
					film.Expose(frame);
				}
			}
			// Counts every call while recording, stored or not, and this count drives the skip
			// pattern.
			frameCount++;
		}
	}
}
