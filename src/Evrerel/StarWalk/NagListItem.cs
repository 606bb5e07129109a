/*
 * Lays out a row as three side-by-side parts, where the last two each take a quarter of the width
 * and the first takes the rest.
 */
namespace Evrerel.StarWalk
{
    using Evrerel.Interface;

    public class NagListItem : Control
    {
        public Control Part1;
        public Control Part2;
        public Control Part3;

        public override void OnLayout()
        {
            Part2.DesignSize.x = size.x / 4;
            Part3.DesignSize.x = size.x / 4;

            Part1.DesignSize.x = size.x - Part2.DesignSize.x - Part3.DesignSize.x;

            // Each part starts where the previous one ends; a width of 400 gives widths 200, 100
            // and 100 starting at 0, 200 and 300.
            Part2.BorderMin.x = Part1.DesignSize.x;
            Part3.BorderMin.x = Part1.DesignSize.x + Part2.DesignSize.x;
        }
    }
}
