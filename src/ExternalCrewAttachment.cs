/// <summary>
/// Six internal enums prefixed ECA: one button, fifteen colours valued 0 to 14, one GameObject,
/// eight image items, three text items and one TMP entry. Being internal, they are visible only
/// inside their own assembly.
/// </summary>
internal enum ECAButtons
{
    SelectCrewButton
}

internal enum ECAColours
{
    DAFFEA,
    Turquoise,
    LightBlue,
    Purple,
    Red,
    GreenGrey,
    PowerYellow,
    OxygenBlue,
    OxygenBG,
    Black,
    LifespanRedBG,
    LifespanRed,
    OrangeYellow,
    Orange,
    LimeGreen
}

internal enum ECAGameObjects
{
    ExternalCrewGameObject
}

internal enum ECAInventoryImageItems
{
    CrewNameImage,
    LifespanTextBGImage,
    CrewSpecialistIndicatorImage,
    CrewWorkplaceBG,
    WorkplaceIcon,
    WorkplaceIconBG,
    LifeSpanBG,
    LifeSpanIcon
}

internal enum ECAInventoryTextItems
{
    CrewName,
    CrewWorkplace,
    LifeSpan
}

internal enum ECATMP
{
    Health
}
