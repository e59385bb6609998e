/*
 * Records the player's ship into films and plays back two ghost ships, one for the last run and
 * one for the best run, beside the live ship. Messenger handlers drive the lifecycle. Starting a
 * record registers the live ship's transforms with both recorders. Stopping turns the captured
 * film into the last-run ghost and, for a new record, writes the best-run film to a text file with
 * a 16-digit hex world seed appended. Starting playback raises a one-shot flag that FixedUpdate
 * consumes to place and tween the ghosts, then advances a shared clock each physics step.
 * Initialize must run before any handler, since they use the recorders and controllers it looks
 * up.
 */
using System.IO;
using Bingo;
using DG.Tweening;
using UnityEngine;

public class GhostController : Controller
{
    /// <summary>
    /// The recording films hold what was captured or loaded. The playback films are the ones
    /// FixedUpdate is driving, and each is set to null as soon as its ghost reaches the end.
    /// </summary>
    public Film recordingLastRunFilm;
    public Film recordingBestRunFilm;
    public Film playbackLastRunFilm;
    public Film playbackBestRunFilm;
    public ReplayRecorder replayLastRunRecorder { get; private set; }
    public ReplayRecorder replayBestRunRecorder { get; private set; }
    public ReplayShipController replayLastRunShipController { get; private set; }
    public ReplayShipController replayBestRunShipController { get; private set; }

    /// <summary>
    /// Seconds added to the playback clock when sampling films, so ghosts are shown that far ahead
    /// of elapsed time; the best-run ghost is sampled a further 0.1 s ahead.
    /// </summary>
    public float ghostTimeGap = 0.5f;

    /// <summary>
    /// Clock shared by both ghosts. It is reset to 0 on start, set to the 0.5 s tween duration when
    /// the intro tween ends, and then grows by fixedDeltaTime every step.
    /// </summary>
    private float currentPlaybackTime;

    private bool isGhostPlayingBack;
    /// <summary>
    /// onStartGhostPlayback blocks a second start until playback is stopped; onLerpReplayShip is a
    /// one-shot request consumed by the next FixedUpdate.
    /// </summary>
    private bool onStartGhostPlayback;
    private bool onLerpReplayShip;
    private float startGhostPosition = 5200;
    private bool startGhostPlayback;

    private ShipController shipController;
    private InGameStateController inGameStateController;

    const string filmTextFilePath = "Data/Film";
    private TextAsset filmTextData;

    /// <summary>
    /// Passed to the ghost UI each step; each is set true when its ghost is placed at playback
    /// start.
    /// </summary>
    private bool showLastRun = false;
    private bool showBestRun = false;

    public void Initialize(ShipController sc, InGameStateController ic)
    {
        // The null check makes the child lookups and Messenger subscriptions happen once, so later
        // calls only swap the ship and state controllers and call AddPlaybackActor again.
        if (replayLastRunShipController == null)
        {
            // These child names must exist under this transform; otherwise Find returns null and
            // GetComponent throws NullReferenceException.
            replayLastRunShipController = transform.Find("LastRunShip").GetComponent<ReplayShipController>();
            replayBestRunShipController = transform.Find("BestShip").GetComponent<ReplayShipController>();

            replayLastRunRecorder = transform.Find("ReplayLastRunRecorder").GetComponent<ReplayRecorder>();
            replayBestRunRecorder = transform.Find("ReplayBestRunRecorder").GetComponent<ReplayRecorder>();

            Messenger.AddListener<RecordEvent>(RecordEvent.STOPPLAYBACK, OnStopPlayback);
            Messenger.AddListener<RecordEvent>(RecordEvent.PAUSERECORD, OnPauseRecord);
        }

        shipController = sc;
        inGameStateController = ic;

        // Playback uses the same actor names "ShipR" and "ShipT" that OnStartRecord records under,
        // which is what maps recorded live-ship motion onto the ghost's outer and child
        // transforms.
        replayLastRunRecorder.AddPlaybackActor("ShipR", replayLastRunShipController.shipTransform, false, false, false);
        replayLastRunRecorder.AddPlaybackActor("ShipT", replayLastRunShipController.shipChildTransform, true, false, false);

        replayBestRunRecorder.AddPlaybackActor("ShipR", replayBestRunShipController.shipTransform, false, false, false);
        replayBestRunRecorder.AddPlaybackActor("ShipT", replayBestRunShipController.shipChildTransform, true, false, false);
    }

    private void InitGhostRecorder()
    {
        Debug.Log(Application.persistentDataPath);
        // The best-run film is persisted as JSON followed by the world seed as 16 uppercase hex
        // digits, the layout OnStopRecord writes.
        string filePath = Application.persistentDataPath + @"/Film.txt";
        string FilmData = null;
        if (!File.Exists(filePath))
        {
            // Dispose releases the handle from File.Create so the empty file is not left locked.
            File.Create(filePath).Dispose();
            FilmData = string.Empty; // Write Once
        }
        else
        {
            FilmData = File.ReadAllText(filePath);
        }

        // Trim makes a whitespace-only file count as no saved best run.
        if (string.IsNullOrEmpty(FilmData.Trim()))
        {
            recordingBestRunFilm = null;
        }
        else
        {
            // The last 16 characters are compared with the current seed formatted the same way,
            // e.g. seed 255 becomes "00000000000000FF". On a match the rest is imported as the
            // film; on a mismatch recordingBestRunFilm is left unchanged. A non-empty file shorter
            // than 16 characters makes Substring throw ArgumentOutOfRangeException.
            var recordingBestRunID = FilmData.Substring(FilmData.Length - 16, 16);
            var currentBestRunID = ulong.Parse(PlayerPrefs.GetString("WorldSeed", "0")).ToString("X16");
            if (recordingBestRunID.Equals(currentBestRunID))
            {
                recordingBestRunFilm = replayBestRunRecorder.ImportFilmFromJSON(FilmData.Substring(0, FilmData.Length - 16));
            }
        }

        // Hides both ghost models and clears all playback and last-run state, so nothing plays
        // until a new run is recorded or a film is passed in.
        replayBestRunShipController.shipChildTransform.gameObject.SetActive(false);
        replayLastRunShipController.shipChildTransform.gameObject.SetActive(false);
        playbackLastRunFilm = null;
        playbackBestRunFilm = null;

        recordingLastRunFilm = null;

        Debug.LogWarning("recordingBestRunFilm : " + recordingBestRunFilm);
        Debug.LogWarning("recordingLastRunFilm : " + recordingLastRunFilm);
    }

    public void ResetRecorder()
    {
        // Clears both trails, hides both ghost models and moves both ghosts to the world origin.
        replayBestRunShipController.ResetTrail(true);
        replayLastRunShipController.ResetTrail(true);

        replayBestRunShipController.shipChildTransform.gameObject.SetActive(false);
        replayLastRunShipController.shipChildTransform.gameObject.SetActive(false);

        replayLastRunShipController.shipTransform.position = Vector3.zero;
        replayBestRunShipController.shipTransform.position = Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (onLerpReplayShip)
        {
            // Cleared at once so the placement and tween below run only once per playback start.
            onLerpReplayShip = false;

            // Ghosts start 10 units behind the player on z.
            Vector3 initPos = shipController.shipWorld.position;
            initPos.z -= 10f;
            Vector3 posBestShipInit = initPos;
            Vector3 posLastShipInit = initPos;
            float animDuration = .5f;
            if (playbackBestRunFilm != null)
            {
                InitPlaybackShips(replayBestRunShipController, initPos);
                showBestRun = true;
            }

            Debug.LogWarning("playbackLastRunFilm : " + playbackLastRunFilm);
            if (playbackLastRunFilm != null)
            {
                InitPlaybackShips(replayLastRunShipController, initPos);
                showLastRun = true;
            }
            else
            {
                playbackLastRunFilm = null;
            }

            // Tween targets, e.g. player at z 100: the start is 90, the best ghost goes to 590,
            // and the last ghost goes to 490 when a last-run film exists, otherwise back to 90.
            initPos.z += 500f;
            posBestShipInit = initPos;
            initPos.z -= playbackLastRunFilm != null ? 100f : 500f;
            posLastShipInit = initPos;

            Sequence sequence = DOTween.Sequence();
            // Both ghosts move together over 0.5 s with InSine. Only when the tween completes does
            // the callback set the clock, start per-step sampling and give control back to the
            // player.
            sequence.Append(replayBestRunShipController.shipTransform.DOMove(posBestShipInit, animDuration).SetEase(Ease.InSine)).Join(replayLastRunShipController.shipTransform.DOMove(posLastShipInit, animDuration).SetEase(Ease.InSine)).AppendCallback(() =>
            {
                currentPlaybackTime = animDuration;
                isGhostPlayingBack = true;
                shipController.EnableControl();
            });
        }

        // Each step advances the clock, reports both ghost positions to the UI, and samples every
        // film still active.
        if (isGhostPlayingBack)
        {
            currentPlaybackTime += Time.fixedDeltaTime;
            inGameStateController.ShowShipGhostUI(showLastRun, showBestRun, replayLastRunShipController.shipTransform.position, replayBestRunShipController.shipTransform.position);
            if (playbackLastRunFilm != null)
            {
                replayLastRunRecorder.PlayAt(playbackLastRunFilm, currentPlaybackTime + ghostTimeGap, true);
                // After the end is reached the film is nulled, so sampling stops and the explosion
                // plays once.
                if (isPlayBackEnded(playbackLastRunFilm))
                {
                    playbackLastRunFilm = null;
                    replayLastRunShipController.PlayExplosion();
                }
            }

            if (playbackBestRunFilm != null)
            {
                replayBestRunRecorder.PlayAt(playbackBestRunFilm, currentPlaybackTime + ghostTimeGap + 0.1f, true);
                if (isPlayBackEnded(playbackBestRunFilm))
                {
                    playbackBestRunFilm = null;
                    replayBestRunShipController.PlayExplosion();
                }
            }
        }
    }

    /// <summary>
    /// Puts a ghost at the start point, turns its model 180 degrees about Y and shows it.
    /// </summary>
    private void InitPlaybackShips(ReplayShipController controller, Vector3 initPos)
    {
        controller.shipTransform.position = initPos;
        controller.shipChildTransform.localEulerAngles = new Vector3(0, 180, 0);
        controller.shipChildTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places and shows a ghost like InitPlaybackShips, and returns the recorded "ShipR" position
    /// at delay + timeGapOffset + 0.1 s into the film.
    /// </summary>
    private Vector3 InitPlayBack(ReplayRecorder recorder, ReplayShipController controller, Film film, Vector3 initPos, float delay, float timeGapOffset = 0f)
    {
        Film.TransformInfo transformInfo;
        recorder.GetTransformInfoAt(playbackBestRunFilm, "ShipR", .1f, out transformInfo);

        controller.shipTransform.position = initPos;
        controller.shipChildTransform.localEulerAngles = new Vector3(0, 180, 0);

        recorder.GetTransformInfoAt(film, "ShipR", delay + timeGapOffset + .1f, out transformInfo);

        controller.shipChildTransform.gameObject.SetActive(true);
        return transformInfo.position;
    }

    private bool isPlayBackEnded(Film playBackFilm)
    {
        // Playback counts as ended within 0.02 s of the film's duration, e.g. a 30 s film ends
        // once the clock reaches 29.98.
        if (currentPlaybackTime >= playBackFilm.Duration - .02f)
            return true;
        return false;
    }

    private void OnStartRecord(params object[] args)
    {
        // The IsRecording check keeps a repeated start from registering actors twice. Both
        // recorders get the live ship as "ShipT" and "ShipR", but only the last-run recorder
        // starts recording; the best-run recorder is used here for JSON export and import.
        if (!replayLastRunRecorder.IsRecording)
        {
            Debug.LogWarning("StartRecord");
            recordingLastRunFilm = null;
            replayLastRunRecorder.AddActor("ShipT", shipController.view.shipTransform, true);
            replayLastRunRecorder.AddActor("ShipR", shipController.view.shipRigidBody.transform, false, true, true);

            replayLastRunRecorder.StartRecording();

            replayBestRunRecorder.AddActor("ShipT", shipController.view.shipTransform, true);
            replayBestRunRecorder.AddActor("ShipR", shipController.view.shipRigidBody.transform, false, true, true);
        }
    }

    private void OnStopRecord(params object[] args)
    {
        // args[0] must be a boxed bool saying whether this run is a new record; any other type
        // makes the cast throw.
        bool isNewRecord = (bool)args[0];

        if (replayLastRunRecorder.IsRecording)
        {
            Debug.LogWarning("StopRecord");

            // The film just stopped becomes the next last-run ghost.
            recordingLastRunFilm = replayLastRunRecorder.StopRecording();
            playbackLastRunFilm = recordingLastRunFilm;

            if (isNewRecord)
            {
                // A new record replaces the best-run film and overwrites the file in the layout
                // InitGhostRecorder reads back, with the seed read from "WorldSeed" (default "0").
                recordingBestRunFilm = recordingLastRunFilm;
                var filmData = replayBestRunRecorder.ExportFilmAsJSON(recordingBestRunFilm);
                filmData = filmData + ulong.Parse(PlayerPrefs.GetString("WorldSeed", "0")).ToString("X16");
                File.WriteAllText(Application.persistentDataPath + @"/Film.txt", filmData);
            }
        }

        // Ghost playback stops whether or not a recording was running.
        isGhostPlayingBack = false;
        onStartGhostPlayback = false;
    }

    private void OnPauseRecord(params object[] args)
    {
        if (replayLastRunRecorder.IsRecording)
        {
            Debug.LogWarning("Pause Record");
            // The film returned by StopRecording is dropped, and recordingLastRunFilm takes the
            // film currently set for last-run playback.
            replayLastRunRecorder.StopRecording();
            recordingLastRunFilm = playbackLastRunFilm;
        }

        isGhostPlayingBack = false;
        onStartGhostPlayback = false;
    }

    private void OnStartPlayback(params object[] args)
    {
        // args[1] carries the best-run film; "as" yields null for any other type, which sends
        // control straight back to the player.
        playbackBestRunFilm = args[1] as Film;
        Debug.LogWarning("OnStartPlayback : " + playbackLastRunFilm);
        // Playback starts only when none is running and a best-run film exists. It resets the
        // clock and leaves placement to FixedUpdate via onLerpReplayShip.
        if (!onStartGhostPlayback && playbackBestRunFilm != null)
        {
            Debug.LogWarning("StartPlayback");
            currentPlaybackTime = 0;
            onStartGhostPlayback = true;

            onLerpReplayShip = true;

            replayBestRunShipController.ResetTrail(false);
            replayLastRunShipController.ResetTrail(false);
        }
        else
        {
            shipController.EnableControl();
        }
    }

    private void OnStopPlayback(params object[] args)
    {
        // Only stops if a start was accepted; otherwise the event is ignored.
        if (onStartGhostPlayback)
        {
            Debug.LogWarning("StopPlayback");
            isGhostPlayingBack = false;
            onStartGhostPlayback = false;
        }
    }
}
