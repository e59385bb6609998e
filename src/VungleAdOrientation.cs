/// <summary>
/// Ad orientation choice: rotate automatically or match the video.
/// </summary>
public enum VungleAdOrientation {
    AutoRotate,
    MatchVideo,
}
