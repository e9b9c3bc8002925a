/*
 * Holds the credits as a fixed, ordered list of groups, each pairing a localized category key with
 * the people listed under it.
 */
namespace Paris.Game.Data
{
    public class CreditsData
    {
        /// <summary>
        /// One credits group; params lets each TEAM entry list its names inline, and calling with
        /// no names gives an empty array rather than null.
        /// </summary>
        public struct CreditInfo
        {
            public LocID CategoryName;
            public string[] Names;

            public CreditInfo( LocID categoryName, params string[] names)
            {
                CategoryName = categoryName;
                Names = names;
            }
        }

        /// <summary>
        /// Entries appear in display order of their categories; a person may appear in more than
        /// one group. The field is readonly but its array elements are not.
        /// </summary>
        public static readonly CreditInfo[] TEAM = { 
            new CreditInfo( LocID.creditsCategoryGameDesign, "Alex Marchand", "Claire Dubois" ),
            new CreditInfo( LocID.creditsCategoryProgramming, "Samuel R. Hart", "Peter Lemaire", "Luc Bernard" ),
            new CreditInfo( LocID.creditsCategoryArtDirection, "Remi Caron" ),
            new CreditInfo( LocID.creditsCategoryAnimation, "Hugo Renard" ),
            new CreditInfo( LocID.creditsCategoryMusic, "Denis Fortin" ),
            new CreditInfo( LocID.creditsCategorySoundEffects, "Hugo Renard", "Tom Lee" ),
            new CreditInfo( LocID.creditsCategoryStory, "Eric Gagnon" ),
            new CreditInfo( LocID.creditsCategoryJapLoc, "Yuki Tanaka" ),
            new CreditInfo( LocID.creditsCategoryTest, "Marc Pelletier" ),
            new CreditInfo( LocID.creditsCategorySpecialThanks, "Paul Roy", "Kevin Dion", "Ryan Cole", "Emma Renard", "Nina Morel" )
        };
    }
}
