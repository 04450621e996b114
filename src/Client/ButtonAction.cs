namespace Client
{
    public enum ButtonAction
    {
        None,
        StartGame,
        OpenMainMenu,
        Quit,
        NextTrack
    }
}
