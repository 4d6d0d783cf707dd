namespace RaceGame.Menu
{
    /// <summary>
    /// All the menus that are currently in the game
    /// </summary>
    public enum MenuName
    {
        /// <summary>
        /// Besides real menus, ToTitleScreen, ToRace, SelectTrack and Null act as targets that
        /// leave or redirect the menu flow.
        /// </summary>
        MainMenu,
        GameModeMenu,
        PlayersMenu,
        FullRaceDifficultyMenu,
        SingleRacePlayersMenu,
        SingleRaceDifficultyMenu,
        SingleRaceTrackMenu,
        OptionsMenu,
        ToTitleScreen,
        ToRace,
        SelectTrack,
        Null
    }

    /// <summary>
    /// The types of actions a menu item can perform
    /// </summary>
    public enum ItemAction
    {
        /// <summary>
        /// Null marks an item that performs no action.
        /// </summary>
        SetPlayers,
        SetLevel,
        SetRace,
        SetHappiness,
        Null
    }
}
