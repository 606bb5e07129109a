/*
 * Subclasses FlurryScript only to assign the ApiKey it uses at construction.
 */
namespace Evrerel.StarWalk {
    public class StarWalkFlurryScript : FlurryScript {
        public StarWalkFlurryScript() {
            ApiKey = "YOUR_FLURRY_API_KEY";
        }
    }
}
