namespace MapControl.Logic.Maps
{
    /// <summary>
    /// Pin icons. None (the default) draws no icon, so such a pin shows its label only. Names used
    /// by the vehicle pins that denote a renderer icon share its value (IgnitionOn is
    /// KeyBoltGreen32; Vehicle is D, the default marker). Event000 to Event345 are heading arrows in 15 degree steps, in order.
    /// </summary>
    public enum IconType
    {
        None,
        AlertOrange,
        ExceptionRed,
        Exception = ExceptionRed,
        D,
        Vehicle = D,
        S,
        E,
        KeyBoltGreen32,
        IgnitionOn = KeyBoltGreen32,
        KeyBoltRed32,
        IgnitionOff = KeyBoltRed32,
        ClockGrey32,
        PositionOld12H = ClockGrey32,
        ClockOrange32,
        PositionOld15Min = ClockOrange32,
        Event,
        Event000,
        Event015,
        Event030,
        Event045,
        Event060,
        Event075,
        Event090,
        Event105,
        Event120,
        Event135,
        Event150,
        Event165,
        Event180,
        Event195,
        Event210,
        Event225,
        Event240,
        Event255,
        Event270,
        Event285,
        Event300,
        Event315,
        Event330,
        Event345
    }
}
