/*
 * Seven skin indices, one per character part; CharacterBody hides the head, torso, legs or feet
 * when that part's value is 0.
 */
namespace Character
{
    public class SkinData
    {
        public int SkinEyes { get; set; }
        public int SkinHead { get; set; }
        public int SkinHair { get; set; }
        public int SkinBody { get; set; }
        public int SkinTorso { get; set; }
        public int SkinLegs { get; set; }
        public int SkinFeet { get; set; }
    }
}
