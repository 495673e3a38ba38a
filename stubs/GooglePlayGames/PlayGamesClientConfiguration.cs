// Stand-in for the sign-in service's client configuration and its builder.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }
        public bool GooglePlusRequired { get; private set; }

        public class Builder
        {
            bool savedGames;
            bool googlePlus;

            public Builder EnableSavedGames() { savedGames = true; return this; }
            public Builder RequireGooglePlus() { googlePlus = true; return this; }

            public PlayGamesClientConfiguration Build() =>
                new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames, GooglePlusRequired = googlePlus };
        }
    }
}
