/*
 * Drives a replay recorder from a test screen. Space starts and stops recording, the stopped film
 * is applied to the actor every frame while not recording, at the current playback position, and
 * the GUI toggles play or pause, scrubs with a slider and exports the film as JSON. Before any film
 * exists, the GUI instead offers to import JSON from a resource or to download a gzip-compressed
 * recording. That download is decompressed in memory before import.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class RecordTest : MonoBehaviour
{
    public Transform actor;

    public string resourceName;
    public string webURL;
    /// <summary>
    /// Taken from a ReplayRecorder on the same GameObject in Start, and read by OnGUI on every GUI
    /// pass.
    /// </summary>
    private ReplayRecorder recorder;
    Film recordedFilm;
    float playbackPosition;
    bool isPlaying;

    void Start()
    {
        recorder = GetComponent<ReplayRecorder>();
        // The same transform is registered under the same key for both recording and playback, so
        // a recorded film plays back onto the object it came from.
        recorder.AddActor("Cube", actor, false, false, false);
        recorder.AddPlaybackActor("Cube", actor, false, false, false);

        // Spins the rigidbody about the x axis so there is rotation to record.
        actor.GetComponent<Rigidbody>().AddTorque(Vector3.right);
    }

    void Update()
    {
        // Space toggles recording; stopping keeps the returned film and rewinds playback to zero.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (!recorder.IsRecording)
            {
                recorder.StartRecording();
            }
            else
            {
                recordedFilm = recorder.StopRecording();
                playbackPosition = 0;
            }
        }

        // Once a film exists it is applied every frame except while recording, even while paused, so
        // moving the slider in OnGUI shows at once; blending between frames is on.
        if (recordedFilm != null && !recorder.IsRecording)
        {
            if (isPlaying)
            {
                playbackPosition += Time.deltaTime;
            }

            recorder.PlayAt(recordedFilm, playbackPosition, true);
        }
    }

    void OnGUI()
    {
        GUILayout.Label("IsRecording: " + recorder.IsRecording);

        if (recordedFilm == null)
        {
            if (GUILayout.Button("Import JSON"))
            {
                // Resources.Load takes the name without its extension, which matches the .txt file
                // that the export button writes under Assets/Resources.
                var jsonString = Resources.Load<TextAsset> (resourceName).text;
                recordedFilm = recorder.ImportFilmFromJSON (jsonString);
            }

            if (GUILayout.Button ("Get from WWW")) {
                StartCoroutine (GetFromWWW ());
            }

            // Nothing else is drawn until a film has been recorded, imported or downloaded.
            return;
        }

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(isPlaying ? "||" : "|>"))
        {
            isPlaying = !isPlaying;
        }

        if (GUILayout.Button("Export As JSON"))
        {
            var jsonString = recorder.ExportFilmAsJSON(recordedFilm);
            File.WriteAllText ("Assets/Resources/" + resourceName + ".txt", jsonString);
        }

        GUILayout.EndHorizontal();

        playbackPosition = GUILayout.HorizontalSlider(playbackPosition, 0, recordedFilm.Duration);

        // Reaching the film's duration pauses playback.
        if (playbackPosition >= recordedFilm.Duration)
        {
            isPlaying = false;
        }
    }

    IEnumerator GetFromWWW() {
        // The coroutine resumes only after the download finishes; a failed download ends it, else
        // the response body is read as gzip data holding the JSON.
        using (WWW www = new WWW (webURL)) {
            yield return www;
            if (!string.IsNullOrEmpty (www.error)) yield break;
            string jsonString = Decompress (www.bytes);

            recordedFilm = recorder.ImportFilmFromJSON (jsonString);
        }
    }

    string Decompress(byte[] gzip) {
        Debug.LogFormat ("Compressed file size: {0} byte(s)", gzip.Length);

        using (Unity.IO.Compression.GZipStream stream = new Unity.IO.Compression.GZipStream(new MemoryStream(gzip), Unity.IO.Compression.CompressionMode.Decompress))
        {
            const int size = 4096;
            byte[] buffer = new byte[size];
            using (MemoryStream memory = new MemoryStream())
            {
                // Reads in 4096-byte chunks until Read returns 0, so output of any size is
                // collected. The logged ratio is compressed size over decompressed size: 1000
                // bytes expanding to 4000 gives 0.25.
                int count = 0;
                do
                {
                    count = stream.Read(buffer, 0, size);
                    if (count > 0)
                    {
                        memory.Write(buffer, 0, count);
                    }
                }
                while (count > 0);

                byte[] uncompressed = memory.ToArray ();
                Debug.LogFormat ("Decompressed file size: {0} byte(s) (ratio: {1})", uncompressed.Length, (float)gzip.Length / uncompressed.Length);
                return System.Text.Encoding.Default.GetString (uncompressed);
            }
        }
    }
}
