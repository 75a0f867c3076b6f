// Stand-in for the 2D Tilemap Extras RuleTile: the game only names RuleTile.TilingRuleOutput in a `using static` and calls nothing.
namespace UnityEngine
{
    public class RuleTile
    {
        public class TilingRuleOutput { }
    }
}
