/*
 * Names the main trade risk modes as int values; EachPair is 17, not 9.
 */
namespace WellaVo.Model.Enums {
    public enum MainTradeRisk : int {
        None = 0,
        Professor = 1,
        Smart = 2,
        Slick = 3,
        VerySmart = 4,
        Percentage = 5,
        Lots = 6,
        EachTP = 7,
        EachChannel = 8,
        EachPair = 17
    }
}
