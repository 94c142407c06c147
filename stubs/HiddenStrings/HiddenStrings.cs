// Stands in for the tables behind the code's hidden strings and numbers (a.e.ciz, a.f.ciz, IxtarioAlerts.gez/gezNumber,
// MetatraderApi's StringDecoder and ResourceArrays). Nothing is decoded: a string comes back as a marker that names its
// id and matches no real text ("hidden:12836"), a number as 0.

namespace a
{
    public static class e
    {
        public static string ciz(int id) => "hidden:" + id;
    }

    public static class f
    {
        public static int ciz(int id) => 0;
    }
}

namespace RestClientIxtario
{
    public static class IxtarioAlerts
    {
        public static string gez(int id) => "hidden:" + id;

        public static int gezNumber(int id) => 0;
    }
}

namespace MetatraderApi.Helper
{
    public static class StringDecoder
    {
        public static string GetString(int id) => "hidden:" + id;
    }
}

namespace MetatraderApi.Internals
{
    public static class ResourceArrays
    {
        public static double GetDouble(int id) => 0;

        public static int GetInt32(int id) => 0;
    }
}
