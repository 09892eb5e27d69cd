/*
 * Plain data holder of five string auto-properties with no logic; StructureShareAllergy keeps a
 * list of these.
 */
namespace com.JalvaTor.com
{
    public class AllergyStamp
    {
        public string allergytype { get; set; }
        public string uid { get; set; }
        public string image { get; set; }
        public string allergytypeimage { get; set; }
        public string allergyID { get; set; }

    }
    
}
