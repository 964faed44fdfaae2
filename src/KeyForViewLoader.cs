/// <summary>
/// The int handed to StageView on load. Any other value (0 included) starts a new story week.
/// Continue keys are 1 (story) and 2 (free mode); the shortcut and free-mode load keys share them,
/// so they take the continue case and then the quick load.
/// </summary>
public enum KeyForViewLoader
{
    STAGE_CONTINUE = 1,
    STAGE_CONTINUE_SHORTCUT = 1,
    STAGE_CONTINUE_FM = 2,
    STAGE_CONTINUE_SHORTCUT_FM = 2,
    STAGE_LOAD_FM_FREE = 2,
    STAGE_NEW_FM_EASY = 3,
    STAGE_NEW_FM_NORMAL = 4,
    STAGE_NEW_FM_HARD = 5,
}
