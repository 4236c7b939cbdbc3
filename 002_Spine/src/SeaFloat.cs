/// <summary>
/// Sea object kinds numbered 0 to 16 in order, with pvp set apart at 100.
/// </summary>
public enum SeaFloat
{
    box,
    sunken,
    drowner,
    bottle,
    vortex,
    tornado,
    falseFloat,
    CampInformation,
    fish,
    swimRing,
    mew,
    dolphin,
    alga,
    barrel,
    fruit,
    MilitaryMateriel,
    StrandedShip,
    pvp = 100
}
