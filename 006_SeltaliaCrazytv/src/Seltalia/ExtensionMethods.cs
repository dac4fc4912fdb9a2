/*
 * Adds helpers for short assembly names, angle ranges, and parsing film metadata file names into a
 * telecast type and a genre. A metadata name is read as underscore-separated parts: the first part
 * gives the telecast type and the second the genre, optionally ending in A.meta.
 */
using System;
using System.Reflection;
using Mogre;
using Seltalia.Crazytv.GameState;
using static Seltalia.MudTV.AseParser.Film;

namespace Seltalia
{
    public static class ExtensionMethods
    {
        public static string GetJustName(this Assembly self)
        {
            // Takes the text before the first comma, so a full name beginning with Game, Version=
            // yields Game.
            return self.FullName.Split(',')[0];
        }

        public static bool IsBetween(this Radian self, float clockwiseRadian, float conterClockwiseRadian)
        {
            float value = self.ValueRadians;
            // A negative start bound shifts both bounds and the value up together, so the range
            // begins at zero. For example, bounds -0.5 and 0.5 with value -0.2 become 0, 1.0 and
            // 0.3, which passes.
            if (clockwiseRadian < 0f)
            {
                conterClockwiseRadian -= clockwiseRadian;
                value -= clockwiseRadian;
                clockwiseRadian = 0f;
            }

            // A span wider than a full turn covers every angle, so any value passes.
            if (conterClockwiseRadian - clockwiseRadian > 2f * (float)System.Math.PI)
            {
                return true;
            }

            return value >= clockwiseRadian && value < conterClockwiseRadian;
        }

        public static TelecastType ParseTelecastType(this FilmInfo info)
        {
            return Seltalia.Util.Enum<TelecastType>.Parse(info.FilenameMeta.Split('_')[0], true);
        }

        public static GenreMovie ParseMovieGenre(this FilmInfo info)
        {
            string genre = info.FilenameMeta.Split('_')[1];
            // A genre part such as ActionA.meta loses its last six characters, A.meta, leaving
            // Action. A name without an underscore makes the [1] index throw.
            if (genre.EndsWith("A.meta", StringComparison.CurrentCultureIgnoreCase))
            {
                genre = genre.Substring(0, genre.Length - 6);
            }
            return Seltalia.Util.Enum<GenreMovie>.Parse(genre, true);
        }

        public static GenreSeries ParseSeriesGenre(this FilmInfo info)
        {
            string genre = info.FilenameMeta.Split('_')[1];
            if (genre.EndsWith("A.meta", StringComparison.CurrentCultureIgnoreCase))
            {
                genre = genre.Substring(0, genre.Length - 6);
            }
            return Seltalia.Util.Enum<GenreSeries>.Parse(genre, true);
        }

        public static GenreShow ParseShowGenre(this FilmInfo info)
        {
            string genre = info.FilenameMeta.Split('_')[1];
            if (genre.EndsWith("A.meta", StringComparison.CurrentCultureIgnoreCase))
            {
                genre = genre.Substring(0, genre.Length - 6);
            }
            if (genre == "game")
            {
                return GenreShow.Entertainment;
            }
            return Seltalia.Util.Enum<GenreShow>.Parse(genre, true);
        }
    }
}
