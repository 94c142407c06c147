/*
 * Holds one price bar: its time, open, high, low and close prices, and volume.
 */
using System;

namespace MetatraderApi;

public class PriceBarData
{
    public DateTime Time { get; set; }
    public double Open { get; set; }
    public double High { get; set; }
    public double Low { get; set; }
    public double Close { get; set; }
    public long Volume { get; set; }
}
