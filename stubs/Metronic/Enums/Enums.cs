// Stand-in for Metronic.Enums: the style and behaviour enums of the UI library. Every spelling the project uses is a
// member. A member whose name ends in a number that the project also casts keeps that number as its value; the other
// values are given in order. A member becomes a CSS class by the one rule in Metronic.Extensions.EnumExtensions.
namespace Metronic.Enums;

public enum Align
{
    Center = 0,
    Middle = 1
}

public enum AlignItems
{
    align_items_center = 0,
    Align_Items_Center = 1,
    align_items_start = 2,
    AlignItemsCenter = 3,
    AlignItemsStart = 4,
    Center = 5,
    center = 6,
    CENTER = 7,
    IsCenter = 8,
    Start = 9
}

public enum AlignSelf
{
    center = 0
}

public enum BackgroundColor
{
    BackgroundGray200 = 0,
    BackgroundRedLight4 = 1,
    BackgroundWarning = 2,
    Body = 3,
    danger = 4,
    Danger = 5,
    Gray100 = 6,
    Image3 = 7,
    info = 8,
    light = 9,
    Light = 10,
    light_primary = 11,
    LightInfo = 12,
    LightPrimary = 13,
    LightWarning = 14,
    muted_1 = 15,
    NoBackground = 16,
    None = 17,
    Primary = 18,
    primary = 19,
    PrimaryInverse = 20,
    PrimaryLight = 21,
    Secondary = 22,
    success = 23,
    Success = 24,
    Transparent = 25,
    Warning = 26,
    warning = 27,
    WarningSolid = 28,
    Yellow = 29
}

public enum BackgroundImagePositions
{
    bgi_no_repeat = 0,
    Center = 1
}

public enum BackgroundImageSize
{
    Auto = 0
}

public enum Badge
{
    Badge = 0
}

public enum BadgeColor
{
    BadgeLight = 0,
    BadgeLightPrimary = 1,
    danger = 2,
    Danger = 3,
    DangerInverse = 4,
    Dark = 5,
    Info = 6,
    light = 7,
    Light = 8,
    Light_Danger = 9,
    Light_Success = 10,
    Light_Warning = 11,
    LightInfo = 12,
    LightPrimary = 13,
    LightSuccess = 14,
    Primary = 15,
    primary = 16,
    PrimaryInverse = 17,
    Secondary = 18,
    success = 19,
    Success = 20,
    Warning = 21,
    warning = 22
}

public enum BadgeScheme
{
    light = 0,
    None = 1
}

public enum BorderColor
{
    Gray300 = 0,
    Light = 1,
    Primary = 2,
    Warning = 3
}

public enum BorderRadius
{
    Rounded = 0,
    rounded_top = 1,
    Size0 = 2
}

public enum BorderStyle
{
    Border = 0,
    Dashed = 1,
    None = 2,
    Solid = 3
}

public enum BorderThickness
{
    BorderDashed = 0,
    Bottom = 1,
    Bottom0 = 2,
    Dashed = 3,
    One = 4,
    Square = 5,
    Start1 = 6,
    TWO = 7
}

public enum BoxShadow
{
    EXTRA = 0,
    None = 1,
    Sm = 2
}

public enum ButtonActiveColor
{
    Danger = 0,
    LIGHT = 1,
    Light = 2,
    LightPrimary = 3,
    primary = 4,
    Primary = 5,
    Success = 6
}

public enum ButtonColor
{
    Danger = 0,
    Info = 1,
    light = 2,
    Light = 3,
    LightDark = 4,
    LightPrimary = 5,
    LightSuccess = 6,
    Link = 7,
    muted = 8,
    primary = 9,
    Primary = 10,
    Secondary = 11,
    Success = 12,
    Warning = 13,
    WHITE = 14
}

public enum ButtonOutlineColor
{
    muted = 0,
    Primary = 1
}

public enum ButtonOutlineStyle
{
    Dashed = 0
}

public enum ButtonProperties
{
    Active = 0,
    BorderNone = 1,
    Default = 2,
    Light = 3,
    Outline = 4,
    RoundedTrue = 5,
    ShadowNone = 6,
    ShadowTrue = 7,
    Solid = 8,
    StaticTrue = 9
}

public enum ButtonSize
{
    DEFAULT = 0,
    Default = 1,
    Normal = 2,
    sm = 3,
    SM = 4,
    Sm = 5,
    Small = 6
}

public enum CardPading
{
    Card_Px = 0,
    CardPx = 1,
    Py10 = 2
}

public enum CardProperties
{
    Title = 0
}

public enum CardRounded
{
    ALL = 0,
    Rounded = 1
}

public enum CardStretch
{
    Flush = 0,
    FULL_HEIGHT = 1,
    XlStretch = 2,
    Y = 3
}

public enum ClearFix
{
    ClearFix = 0,
    ClearFix_ = 1
}

public enum Cursor
{
    Default = 0,
    Info = 1,
    Pointer = 2
}

public enum Display
{
    Block = 0,
    d_flex = 1,
    DFlex = 2,
    FLEX = 3,
    Flex = 4,
    flex = 5,
    Grid = 6,
    Inline = 7,
    InlineBlock = 8,
    InlineFlex = 9,
    MdBlock = 10,
    None = 11
}

public enum FlexAlign
{
    AlignItemsCenter = 0,
    Between = 1,
    Center = 2,
    CENTER = 3,
    End = 4,
    FlexStack = 5,
    justify_content_center = 6,
    JustifyContentBetween = 7,
    JustifyContentEnd = 8,
    Stack = 9,
    Start = 10
}

public enum FlexDirection
{
    Column = 0,
    COLUMN = 1,
    ColumnFluid = 2,
    Flex_Column = 3,
    flex_column = 4,
    FlexColumn = 5,
    FlexRow = 6,
    FlexRowFluid = 7,
    LgRow = 8,
    LgRowAuto = 9,
    LgRowFluid = 10,
    Row = 11,
    row = 12,
    Xl_Row = 13,
    XlRow = 14
}

public enum FlexGrow
{
    _1 = 1,
    flex_grow_1 = 1,
    Grow = 0,
    GROW = 2,
    Grow1 = 3,
    Grow_1 = 1
}

public enum FlexLayout
{
    Column = 0,
    Root = 1,
    RowFluid = 2
}

public enum FlexShrink
{
    Zero = 0
}

public enum FlexWrap
{
    None = 0,
    nowrap = 1,
    WRAP = 2,
    Wrap = 3
}

public enum Float
{
    End = 0
}

public enum FontSize
{
    _11 = 0,
    _12 = 1,
    _2x = 2,
    _3 = 3,
    Base = 4,
    Body = 5,
    Desktop11px = 6,
    Desktop12px = 7,
    Desktop13px = 8,
    Desktop15px = 9,
    FS13 = 10,
    FS14 = 11,
    Fs2 = 12,
    Fs2hx = 13,
    Fs2qx = 14,
    Fs2x = 15,
    Fs3 = 16,
    FS3 = 17,
    Fs4 = 18,
    FS4 = 19,
    Fs5 = 20,
    FS6 = 21,
    Fs6 = 22,
    Fs7 = 23,
    Fs8 = 24,
    Fs_2x = 25,
    Fs_3x = 26,
    fs_4 = 27,
    Fs_48 = 28,
    Fs_4x = 29,
    Fs_5x = 30,
    fs_6 = 31,
    Fs_7x = 32,
    fs_8 = 33,
    fs_9 = 34,
    H2 = 35,
    H5 = 36,
    H6 = 37,
    H7 = 38,
    H_SPAN = 39,
    Huge = 40,
    Is_1_8 = 41,
    Is_3 = 42,
    IsLargestSize = 43,
    Large = 44,
    Lg = 45,
    Medium = 46,
    Regular = 47,
    S10 = 48,
    S14 = 49,
    Size11 = 50,
    Size26 = 51,
    SizeOneandHalf = 52,
    sm = 53,
    Sm = 54,
    Small = 55,
    Smaller = 56,
    SmLarge = 57,
    TextNormal = 58,
    TextSmall = 59,
    twelve = 60,
    two = 61,
    Xs = 62
}

public enum FontWeight
{
    _500 = 0,
    BOLD = 1,
    Bold = 2,
    Bolder = 3,
    FW_500 = 4,
    fw_bold = 5,
    fw_semibold = 6,
    FwSemibold = 7,
    LIGHT = 8,
    Medium = 9,
    Normal = 10,
    SemiBold = 11,
    Semibold = 12,
    Weight_Bold = 13,
    Weight_Medium = 14
}

public enum FormControlSize
{
    Lg = 0
}

public enum FormControlStyle
{
    Border_Radius_0 = 0,
    Default = 1,
    form_label = 2,
    FormCheck = 3,
    FormCheckSolid = 4,
    FormControl = 5,
    FormControlLg = 6,
    FormLabel = 7,
    LG = 8,
    Solid = 9,
    SolidDefault = 10,
    StaticSm = 11,
    Transparent = 12
}

public enum FormControlType
{
    Default = 0,
    Password = 1,
    Text = 2
}

public enum FormFloatingLabel
{
    Form_floating = 0,
    LabelTransparent = 1
}

public enum FormLabelColumn
{
    ColFormLabel = 0
}

public enum FormValidation
{
    Default = 0,
    FvPluginsIconContainer = 1,
    FvRow = 2,
    Row = 3
}

public enum Gap
{
    Gap5 = 0
}

public enum GridContainer
{
    AlignItemsEnd = 0,
    Auto = 1,
    Col = 2,
    col_lg_12 = 3,
    col_lg_6 = 4,
    col_md_12 = 5,
    col_md_6 = 6,
    col_xl_12 = 7,
    col_xl_6 = 8,
    col_xxl_4 = 9,
    ColLg4 = 10,
    ColLG5 = 11,
    ColLg6 = 12,
    ColLG7 = 13,
    ColLg8 = 14,
    Cols2 = 15,
    Column4 = 16,
    Column8 = 17,
    ColXL4 = 18,
    ColXl4 = 19,
    ColXL8 = 20,
    Flex = 21,
    FlexGrow1End = 22,
    Grid_12 = 23,
    Grid_12_4 = 24,
    JustiFyItemsStart = 25,
    Root = 26,
    Row = 27,
    row = 28
}

public enum Gutter
{
    Bottom_5 = 0,
    Bottom_9 = 1,
    BottomX2 = 2,
    Default_All = 3,
    Default_Top = 4,
    FirstColumn5 = 5,
    G5 = 6,
    G7 = 7,
    g_5 = 8,
    G_5 = 9,
    g_xl_10 = 10,
    Gap5 = 11,
    GS7 = 12,
    gx_xl_10 = 13,
    GXl10 = 14,
    GXL10 = 15,
    GxXl10 = 16,
    Gy4 = 17,
    Gy5 = 18,
    GY5 = 19,
    GyXl10 = 20,
    Top_2 = 21,
    TopX8 = 22,
    X3 = 23,
    Y4 = 24
}

public enum Height
{
    _H390 = 0,
    Auto = 1,
    Dashboard1 = 2,
    Dashboard1Responsive = 3,
    Dashboard2Cards = 4,
    Default = 5,
    FULL = 6,
    H100 = 7,
    H250px = 8,
    H300px = 9,
    H350px = 10,
    H60px = 11,
    H8px = 12,
    H_18 = 13,
    H_1_50 = 50,
    H_20 = 14,
    h_200px = 15,
    h_250px = 16,
    H_37 = 17,
    H_4 = 18,
    h_400px = 19,
    h_500px = 20,
    h_6px = 21,
    H_75P = 22,
    h_auto = 23,
    Height6 = 24,
    Height_100px = 25,
    Height_10px = 26,
    Height_185px = 27,
    Height_25px = 28,
    Height_28px = 29,
    Height_5px = 30,
    HLg100 = 31,
    HLg75px = 32,
    HXl100 = 33,
    mh_325px = 34,
    MinH200px = 35,
    MinH250px = 36,
    Px10 = 37,
    Px25 = 38,
    Px300 = 39,
    Px36 = 40,
    Px8 = 41,
    Row = 42,
    Static3pixel = 43
}

public enum HeightMax
{
    _70px = 0,
    MH100px = 1,
    Mh300px = 2,
    mh_200px = 3,
    mh_250px = 4,
    Mh_256px = 5
}

public enum HeightMin
{
    _70px = 0,
    Auto = 1,
    HeightMin_55px = 2,
    min_h_auto = 3
}

public enum IconSize
{
    H_27 = 0,
    H_28 = 1
}

public enum InputGroup
{
    InputGroup = 0,
    InputGroupSm = 1,
    InputGroupSolid = 2,
    Mb_3 = 3,
    Root = 4
}

public enum JustifyContent
{
    Between = 0,
    BetweenCenter = 1,
    Center = 2,
    justify_content_between = 3,
    justify_content_center = 4,
    JustifyContentBetween = 5,
    JustifyContentCenter = 6,
    JustifyContentEnd = 7,
    JustifyContentStart = 8,
    LgBetween = 9,
    Start = 10,
    Xl_Center = 11,
    Xl_Evenly = 12,
    XlStart = 13
}

public enum KTColor
{
    ChartColor1 = 0,
    ChartColor2 = 1,
    Danger = 2,
    danger = 3,
    Info = 4,
    info = 5,
    primary = 6,
    Primary = 7,
    secondary = 8,
    success = 9,
    Success = 10,
    warning = 11,
    Warning = 12
}

public enum LetterSpacing
{
    LsN2 = 0
}

public enum LineHeight
{
    _17px = 0,
    IsDefault = 1,
    Lh1 = 2
}

public enum LinkColor
{
    muted = 0,
    Primary = 1
}

public enum Margin
{
    _1_134 = 0,
    _1_266 = 1,
    _2_XSmall_Bottom = 2,
    _4_XSmall_Bottom = 3,
    _auto_133 = 4,
    _auto_153 = 5,
    _auto_400 = 6,
    _auto_530 = 7,
    B12 = 8,
    B14 = 9,
    B16 = 10,
    B20 = 11,
    B8 = 12,
    Bottom0 = 13,
    Bottom10 = 14,
    Bottom2 = 15,
    Bottom20 = 16,
    Bottom3 = 17,
    Bottom5 = 18,
    Bottom_1 = 19,
    Bottom_10 = 20,
    Bottom_2 = 21,
    Bottom_3 = 22,
    Bottom_4 = 23,
    BOTTOM_4 = 24,
    Bottom_5 = 25,
    BOTTOM_5 = 26,
    Bottom_7 = 27,
    Bottom_8 = 28,
    BOTTOM_9 = 29,
    BottomIsSmall = 30,
    BottomIsSmaller = 31,
    BottomIsSmallest = 32,
    BottomX4 = 33,
    BottomX6 = 34,
    End5 = 35,
    End_4 = 36,
    End_auto = 37,
    gray_400_529 = 529,
    M0 = 38,
    m_0 = 39,
    Margin1 = 40,
    Margin1Minus = 41,
    MarginBottom1 = 42,
    MarginBottom10 = 43,
    MarginBottom2 = 44,
    MarginBottom3 = 45,
    MarginBottom4 = 46,
    MarginBottom5 = 47,
    MarginEnd0 = 48,
    MarginEnd2 = 49,
    MarginEnd3 = 50,
    MarginEnd5 = 51,
    MarginRight2 = 52,
    MarginStartAuto = 53,
    MarginTop0 = 54,
    MarginTop1 = 55,
    MarginTop2 = 56,
    MarginTop3 = 57,
    Mb0 = 58,
    Mb1 = 59,
    Mb10 = 60,
    Mb11 = 61,
    MB11 = 62,
    MB14 = 63,
    Mb15 = 64,
    Mb18 = 65,
    Mb2 = 66,
    Mb3 = 67,
    MB3 = 68,
    Mb4 = 69,
    MB4 = 70,
    Mb5 = 71,
    MB5 = 72,
    MB6 = 73,
    Mb6 = 74,
    Mb7 = 75,
    MB8 = 76,
    Mb8 = 77,
    Mb9 = 78,
    Mb_2 = 79,
    mb_4 = 80,
    mb_5 = 81,
    Mb_50 = 82,
    mb_6 = 83,
    mb_7 = 84,
    mb_lg_10 = 85,
    mb_md_5 = 86,
    mb_xl_10 = 87,
    MbLg0 = 88,
    MbLg8 = 89,
    MbXl0 = 90,
    MbXl10 = 91,
    MbXl5 = 92,
    MbXl8 = 93,
    ME10 = 94,
    Me2 = 95,
    Me3 = 96,
    ME3 = 97,
    Me4 = 98,
    Me5 = 99,
    Me6 = 100,
    Me_5 = 101,
    Mr_0 = 102,
    Mr_1 = 103,
    Mr_2 = 104,
    Ms10 = 105,
    Ms2 = 106,
    Ms3 = 107,
    Ms4 = 108,
    Ms5 = 109,
    Ms6 = 110,
    Ms8 = 111,
    Ms_3 = 112,
    MsLg10 = 113,
    Mt0 = 114,
    Mt1 = 115,
    Mt10 = 116,
    Mt2 = 117,
    Mt20 = 118,
    Mt3 = 119,
    Mt4 = 120,
    Mt5 = 121,
    Mt7 = 122,
    Mt8 = 123,
    mt_10 = 124,
    mt_2 = 125,
    MtMd5 = 126,
    Mx1 = 127,
    Mx3 = 128,
    Mx5 = 129,
    Mx9 = 130,
    mx_0 = 131,
    Mx_3 = 132,
    Mx_auto = 133,
    Mx_Auto = 134,
    MxAuto = 135,
    MXAuto = 136,
    My2 = 137,
    My20 = 138,
    My4 = 139,
    My_2 = 140,
    My_3 = 141,
    My_5 = 142,
    my_5 = 143,
    None = 144,
    REMOVE_MARGIN = 145,
    ResponsiveEndRight_2 = 146,
    Right1 = 147,
    START_1 = 148,
    Start_3 = 149,
    Start_5 = 150,
    Start_auto = 151,
    StartAuto = 152,
    StartIsAuto = 153,
    StartSpace2 = 154,
    Top0 = 155,
    Top1 = 156,
    Top2 = 157,
    Top3 = 158,
    Top5 = 159,
    Top_0 = 160,
    Top_1 = 161,
    Top_5 = 162,
    x_11 = 163,
    X_9 = 164,
    Y_10 = 165,
    y_2 = 166
}

public enum MarginNegative
{
    END_3 = 0,
    LeftIsAuto = 1,
    mb_n5 = 2,
    MeN6 = 3,
    MeNegative6 = 4,
    Ms2 = 5,
    ms_n5 = 6,
    mt_n5 = 7,
    MtN3 = 8,
    NegativeMargin2 = 9,
    X_3 = 10
}

public enum MenuPlacementKind
{
    bottom_end = 0,
    BOTTOM_END = 1,
    BottomEnd = 2,
    TopLeft = 3
}

public enum MenuTriggerKind
{
    CLICK = 0,
    Click = 1,
    click = 2
}

public enum ModalSize
{
    Default = 0,
    Large = 1,
    Md = 2,
    Medium = 3,
    ModalLg = 4,
    ModalSm = 5,
    Small = 6
}

public enum OrderKind
{
    Asc = 0,
    asc = 1,
    DESC = 2,
    Desc = 3
}

public enum OrderOption
{
    Order1 = 0,
    Order2 = 1,
    OrderLg1 = 2,
    OrderLg2 = 3
}

public enum OverFlow
{
    
}

public enum Padding
{
    _1_132 = 132,
    _1_137 = 137,
    _2_10 = 0,
    _2_266 = 1,
    _2_269 = 2,
    _7_533 = 3,
    AllIsSmaller = 4,
    BlockIsSmall = 5,
    BlockIsSmaller = 6,
    BOTTOM_4 = 7,
    BOTTOM_9 = 8,
    END_3 = 9,
    END_5 = 10,
    END_8 = 11,
    Lg0 = 12,
    NONE = 13,
    None = 14,
    P0 = 15,
    P10 = 16,
    P2 = 17,
    P3 = 18,
    P7 = 19,
    P9 = 20,
    p_0 = 21,
    Padding0 = 22,
    PaddingBottom3 = 23,
    PaddingTop1Dot5 = 24,
    PaddingTop4 = 25,
    PaddingX11 = 26,
    PaddingXl10 = 27,
    Pb0 = 28,
    Pb10 = 29,
    Pb2 = 30,
    pb4 = 31,
    pb_0 = 32,
    pb_10 = 33,
    PbLg5 = 34,
    Pe1 = 35,
    Pe3 = 36,
    Pe5 = 37,
    Pe6 = 38,
    pe_6 = 39,
    Ps0 = 40,
    PS2 = 41,
    Ps4 = 42,
    ps6 = 43,
    ps_4 = 44,
    Pt0 = 45,
    Pt1 = 46,
    Pt10 = 47,
    Pt15 = 48,
    Pt5 = 49,
    Pt7 = 50,
    Pt8 = 51,
    pt_0 = 52,
    pt_1 = 53,
    pt_2 = 54,
    pt_3 = 55,
    Pt_80 = 56,
    PtLg10 = 57,
    Px0 = 58,
    px0 = 59,
    Px1 = 60,
    Px10 = 61,
    Px2 = 62,
    Px3 = 63,
    Px4 = 64,
    Px5 = 65,
    Px8 = 66,
    Px9 = 67,
    Px90 = 68,
    px_0 = 69,
    Px_10 = 70,
    px_9 = 71,
    PxLg10 = 72,
    PxLg15 = 73,
    PxMd15 = 74,
    Py0 = 75,
    Py1 = 76,
    Py2 = 77,
    Py20 = 78,
    Py3 = 79,
    Py4 = 80,
    Py5 = 81,
    Py50 = 82,
    Py7 = 83,
    Py9 = 84,
    Py_10 = 85,
    py_10 = 86,
    py_5 = 87,
    PyLg10 = 88,
    PyLg15 = 89,
    PyLg5 = 90,
    RightIsSmall = 91,
    RightIsSmaller = 92,
    START_8 = 93,
    StartTop = 94,
    Top2 = 95,
    TOP_10 = 96,
    TOP_11 = 97,
    TOP_7 = 98,
    TopIsSmallest = 99,
    x_4 = 100,
    X_6 = 101,
    X_9 = 102,
    Xxl_Top_15 = 103,
    y_1 = 104,
    Y_10 = 105,
    y_3 = 106
}

public enum Position
{
    Absolute = 0,
    position_absolute = 1,
    Position_Absolute = 2,
    Position_Relative = 3,
    RELATIVE = 4,
    Relative = 5
}

public enum PositionTranslate
{
    translate_middle = 0
}

public enum PositionValue
{
    Bottom_0 = 0,
    Right_10 = 1,
    Right_3 = 2,
    start_50 = 3,
    top_0 = 4,
    Top_55 = 5
}

public enum SelectStyleKind
{
    Single = 0
}

public enum SeparatorLineStyle
{
    Dashed = 0
}

public enum Spinner
{
    Border = 0,
    Border_Large = 1
}

public enum Symbol
{
    circle = 0,
    Circle = 1,
    Default = 2,
    Image = 3,
    Label = 4,
    None = 5,
    Pointer15 = 6,
    Size40px = 7,
    Small1x = 8,
    Symbol = 9,
    SymbolCircle = 10,
    SymbolLabel = 11,
    SymbolRoot = 12,
    SymbolSquare2 = 13,
    w_60px = 14
}

public enum SymbolSize
{
    _60px = 0,
    S50px = 1,
    Size50px = 2,
    Size80px = 3,
    Symbol35px = 4,
    SymbolSize50px = 5,
    w80px = 6
}

public enum Target
{
    Blank = 0,
    None = 1
}

public enum TextColor
{
    Active = 0,
    Black = 1,
    Blue = 2,
    Danger = 3,
    DangerInverse = 4,
    Dark = 5,
    dark = 6,
    DarkerGray = 7,
    Default = 9,
    Gray = 10,
    Gray400 = 11,
    Gray500 = 12,
    Gray600 = 13,
    Gray700 = 14,
    Gray800 = 15,
    Gray900 = 16,
    gray_200 = 17,
    gray_400 = 18,
    GRAY_700 = 19,
    gray_700 = 20,
    GRAY_800 = 21,
    GrayText = 22,
    hover_primary = 23,
    HoverPrimary = 24,
    Info = 25,
    Muted = 26,
    muted_8 = 8,
    Primary = 27,
    primary_active_24 = 28,
    PrimaryHover = 29,
    PrimaryInverse = 30,
    State_Success = 31,
    Success = 32,
    SuccessHover = 33,
    SuccessInverse = 34,
    Text_800 = 35,
    text_gray_700 = 36,
    text_gray_900 = 37,
    text_white = 38,
    TextDark = 39,
    TextDarkIssValue = 40,
    TextGray400 = 41,
    TextGray600 = 42,
    TextGray800 = 43,
    TextGray900 = 44,
    TextHoverPrimary = 45,
    TextMuted = 46,
    TextPrimary = 47,
    TextWhite = 48,
    Warning = 49,
    WHITE = 50,
    White = 51
}

public enum TextPosition
{
    Center = 0,
    CENTER = 1,
    Start = 2,
    text_center = 3,
    Text_right = 4,
    TextCenter = 5
}

public enum TextTruncate
{
    Default = 0,
    TextTruncate = 1
}

public enum TextWrap
{
    NO_WRAP = 0,
    Normal = 1,
    NoWrap = 2,
    Nowrap = 3,
    TextWrapFALSE = 4,
    Wrap = 5
}

public enum ThemeMode
{
    Dark = 0,
    Light = 1
}

public enum TooltipKind
{
    icon = 0,
    Info = 1,
    RightTop = 2,
    Warning = 3
}

public enum Width
{
    _350px = 0,
    _500px = 1,
    _75 = 2,
    Auto = 3,
    Default = 4,
    Fixed = 5,
    Full = 6,
    FULL = 7,
    Lg50 = 8,
    LgW250 = 9,
    Max47 = 10,
    Px150 = 11,
    Px25 = 12,
    Value172 = 13,
    W100 = 14,
    W150px = 15,
    W175px = 16,
    W200px = 17,
    W250px = 18,
    W25px = 19,
    w297px = 20,
    W300px = 21,
    W40PX = 22,
    W50px = 23,
    W75 = 24,
    w80 = 25,
    W800px = 26,
    w90 = 27,
    W_100 = 28,
    w_100px = 29,
    w_172 = 30,
    W_18 = 31,
    W_20 = 32,
    w_200px = 33,
    W_250PX = 34,
    w_350px = 35,
    W_40PX = 36,
    W_41 = 37,
    w_45 = 38,
    w_47 = 39,
    W_4_147 = 40,
    w_6px = 41,
    W_75P = 42,
    w_lg_375px = 43,
    Width150Px = 44,
    Width70Px = 45,
    WLg50 = 46,
    WLg500px = 47,
    WMd300px = 48,
    WMd325px = 49,
    WXl300px = 50,
    WXl450px = 51,
    Xl300px = 52,
    XlW400px = 53
}

public enum WidthMax
{
    _40 = 0,
    _600px = 1,
    Max40 = 2,
    MH75px = 3,
    Mw100 = 4,
    MW100px = 5,
    Mw100px = 6,
    MW450PX = 7,
    Mw550px = 8,
    Mw650px = 9,
    Mw900px = 10,
    Mw_256px = 11,
    mw_300px = 12,
    w1100px = 13,
    Width70 = 14
}

public enum WidthMin
{
    _360px = 0,
    Min100px = 1,
    Min200px = 2,
    min_w_150px = 3,
    min_w_200px = 4,
    min_w_40 = 5,
    MinW100px = 6,
    MinW150px = 7,
    MinW175px = 8,
    MinW200px = 9,
    MinW250px = 10,
    MinWidth40 = 11,
    Mw150px = 12,
    Px200 = 13,
    Px_150 = 14,
    W125px = 15,
    w125px = 16,
    W200Px = 17,
    w415px = 18,
    w_37 = 19,
    Width150px = 20,
    Width450px = 21,
    WidthMin35 = 22
}

public enum ZIndex
{
    ONE = 0,
    Z1 = 1
}
