/*
 * Extends the update model with two further download links.
 */
namespace RestClientBotty
{
    public class TelverexUpdateModel : BottyUpdateModel
    {
        public string LinkLDS { get; set; }

        public string LinkItalia { get; set; }
    }
}
