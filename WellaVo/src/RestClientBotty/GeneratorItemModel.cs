/*
 * Pairs a license string with an owner string.
 */
namespace RestClientBotty
{
    public class GeneratorItemModel
    {
        public string License { get; set; }

        public string Owner { get; set; }
    }
}
