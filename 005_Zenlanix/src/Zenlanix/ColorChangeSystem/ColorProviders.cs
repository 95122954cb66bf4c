/*
 * Declares the theme and content-type enums and the controller contract that UI code asks for
 * colors. ColorThemeEnum is built on ColorMode values, so casting between the two enums keeps
 * meaning. ContentTypes keys text, backgrounds, images, logos and button states in numbered
 * blocks. IColorThemeController resolves a Color for a key, either by page or by a generic type,
 * resets an object's colors, and switches themes. It announces changes through both an Action and
 * an observable.
 */
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Global.Settings;
using Zenlanix.UiManagment;
using System;
using UnityEngine;
using UniRx;
using Zenject;

namespace Zenlanix.ColorChangeSystem
{
    public enum ColorThemeEnum
    {
        /// <summary>
        /// White takes ColorMode.Light (0) and Dark takes ColorMode.Dark (1), so casting a
        /// ColorMode to ColorThemeEnum gives the matching theme.
        /// </summary>
        White = ColorMode.Light,
        Dark = ColorMode.Dark,
    }

    public enum ContentTypes
    {
        /// <summary>
        /// Text keys are numbered implicitly from none at 0 up to flightViewGridLabelColor at 58,
        /// below the explicit 1000 block; none is also default(ContentTypes).
        /// </summary>
        none,
        simpleText,
        headerText,
        blueButtonText,
        headerTextGrey,
        simpleTextGrey,
        tabsText,
        inputFieldText,
        bottomButtonsTexts,
        simpleTextGreyTable,
        simpleTextBlackTable,
        simpleTextGreyPlaceholder,
        blueText,
        tipText,
        langTabHeaderText,
        langTabText,
        circleLangText,
        unitGreyHeaderText,
        unitGreyText,
        unitTabGreyText,
        unitTabBlackText,
        tagText,
        tabsTextsWhite,
        clubText,
        clubPanelText,
        clubPanelTextSelected,
        clubTabBallText,
        playerNameText,
        dateTextGrey,
        shotGroupText,
        shotDataPanelTextValue,
        shotDataPanelTextHeader,
        shotDataPanelTextGrey,
        regularTextSelected,
        disabledText,
        tableText,
        tableHeader,
        selectedColorText,
        defaultColorText,
        highlightColorText,
        clickColorText,
        selectedClubText,
        unselectedClubText,
        analysisTagsSelected,
        analysisTagsUnselected,
        bottomDataTileGreyText,
        clubViewTextDark,
        clubViewTextLight,
        dropdownMenuText,
        tableHeaderText,
        tableHeaderUnitText,
        tableBodyText,
        tableBodyText2,
        newShotPanelText,
        avgText,
        shotNodeText,
        settingsButtonsTextColor,
        settingsTextColor,
        flightViewGridLabelColor,

        /// <summary>
        /// Non-text keys start at an explicit 1000 and are set by hand up to flightViewLines at
        /// 1039.
        /// </summary>
        frontBackground = 1000,
        backBackground = 1001,
        circleButton = 1002,
        performanceAnalysisTopPart = 1003,
        performanceAnalysisBottomPart = 1004,
        backgroundSky = 1005,
        backgroundElements = 1006,
        selectedTab = 1007,
        selectedPlayerBackground=1008,
        inputBackground=1009,
        radioButtonBackground=1010,
        radioButtonSelected=1011,
        headerBackground=1012,
        tabsBackgroundSelected=1013,
        tipBackground=1014,
        langPanel=1015,
        langCircle=1016,
        unitPanel=1017,
        searchForDeviceBackground=1018,
        clubBackgroundPanel=1019,
        clubBackgroundPanelSelected=1020,
        clubBackgroundPanelDisabled=1021,
        clubTabBallTabs=1022,
        backgroundWhite=1023,
        backgroundDark=1024,
        shotgroupTabBackground=1025,
        shotDataPanelBackground=1026,
        parameterPanelBackground=1027,
        parameterPanelBackgroundSelected=1028,
        scrollBarColor=1029,
        selectedObject=1030,
        lightLines=1031,
        darkLines=1032,
        tableBackground=1033,
        clubViewBackground=1034,
        clubViewLines=1035,
        clubViewBlueLines=1036,
        tab=1037,
        flightViewBackground = 1038,
        flightViewLines = 1039,
        /// <summary>
        /// From here values are implicit: deviceImages is 1040, and each later member adds one, up
        /// to flightViewGrassBack at 1137. Inserting a member here shifts every value after it.
        /// </summary>
        deviceImages,
        separators,
        loadingLine,
        toggleBackgroundActive,
        toggleBackgroundUnactive,
        knob,
        tabOutline,
        tabCornerUnits,
        editButton,
        dashes,
        eyeIcon,
        checkbox,
        checkboxArrow,
        arrows,
        ballOutline,
        settingsIcons,
        deviceIcon,
        couchIcon,
        tabsIcons,
        deviceQuestionMark,
        clubIcons,
        clubIconsDisabled,
        ballIcons,
        ballIconsActive,
        newShotGroupIcons,
        blueButtonsIcons,
        closeButtonIcon,
        gridIcons,
        rotatingIcon,
        reportIcon,
        blueButton,
        bottomBlueBackground,
        bottomNextBackButton,
        infoButton,
        closeButton,
        plusButton,
        minusButton,
        tagPanel,
        shotGroupHeader,
        selectedColorImage,
        defaultColorImage,
        highlightColorImage,
        clickColorImage,
        dataPanelBackground,
        backgroundElement_1,
        backgroundElement_2,
        backgroundElement_3,
        backgroundElement_4,
        backgroundElement_5,
        backgroundElement_6,
        backgroundElement_7,
        backgroundElement_8,
        backgroundElement_9,
        clubViewBackgroundImage,
        backgroundShotTreeGroupElement,
        backgroundShotTreeGroupElementCollapsed,
        backgroundShotTreeShotElement,
        backgroundShotTreeShotElementCollapsed,
        dropdownMenuBackground,
        dropdownMenuSeparator,
        tableHeaderImage,
        tableBodyImage,
        tableSeparatorImage,
        tableRowDark,
        tableRowLight,
        tableRowHighlighted,
        tableIcon,
        tableIconUnactive,
        tableCheckboxBackground,
        tableCheckboxSelected,
        settingsPencil,
        activeEyeSelected,
        activeEyeUnselected,
        unactiveEyeSelected,
        unactiveEyeUnselected,
        sliderBg,
        sliderBgBorder,
        sliderGradientBg1,
        sliderGradientBg2,
        currentGroupBorder,
        currentGroupBg,
        highlightedGradientBg1,
        highlightedGradientBg2,
        outerGradientBorder1,
        outerGradientBorder2,
        innerBorder,
        unselectedBallGradientBg1,
        unselectedBallGradientBg2,
        selectedBallGradientBg1,
        selectedBallGradientBg2,
        unselectedClubGradientBg1,
        unselectedClubGradientBg2,
        selectedClubGradientBg1,
        selectedClubGradientBg2,
        flightViewGridBackground,
        flightViewBallLanding,
        flightViewGrassFront,
        flightViewGrassBack,

        /// <summary>
        /// Continues the implicit run, so clubViewSpinArrow is 1138, still below the 3000 logo
        /// block.
        /// </summary>
        clubViewSpinArrow,

        /// <summary>
        /// Logo keys use the 3000 block.
        /// </summary>
        whiteLogos = 3000,
        belterixLogo = 3001,

        /// <summary>
        /// Base button states use the 4000 block. Hovered states add 1000 and pressed states add
        /// 2000 with the same last digit, e.g. denyButton 4001, denyButtonHovered 5001,
        /// denyButtonPressed 6001.
        /// </summary>
        confirmButton = 4000,
        denyButton = 4001,
        defaultButton = 4002,
        textButton = 4003,
        shotNodeToggle = 4004,
        exitButton = 4005,

        /// <summary>
        /// Hovered states: each is its base button's value plus 1000.
        /// </summary>
        confirmButtonHovered = 5000,
        denyButtonHovered = 5001,
        defaultButtonHovered = 5002,
        textButtonHovered = 5003,
        shotNodeToggleHovered = 5004,
        exitButtonHovered = 5005,

        /// <summary>
        /// Pressed states: each is its base button's value plus 2000.
        /// </summary>
        confirmButtonPressed = 6000,
        denyButtonPressed = 6001,
        defaultButtonPressed = 6002,
        textButtonPressed = 6003,
        shotNodeTogglePressed = 6004,
        exitButtonPressed = 6005
    }

    /// <summary>
    /// Theme changes can be watched through the OnChangeColorTheme Action or through
    /// OnColorThemeChangeObservable, whose items are typed as IColorTheme.
    /// </summary>
    public interface IColorThemeController
    {
        Action OnChangeColorTheme { get; set; }

        /// <summary>
        /// This overload looks a color up by page instance; the generic overloads below are keyed
        /// by a type argument T instead.
        /// </summary>
        Color GetColor(IPage page, ContentTypes type);
        Color GetColor<T>(ContentTypes type);
        Color GetWhiteThemeColor<T>(ContentTypes type);

        Color GetDarkThemeColor<T>(ContentTypes type);
        void ResetObjectColor(IPage page, GameObject targetObject);

        IColorTheme GetColorTheme();
        void ChangeColorTheme();
        void ChangeColorTheme(bool isStudioMode);

        /// <summary>
        /// The type parameter is named IColorTheme, so inside this signature it hides the interface
        /// of that name; it has no constraint and can be any type.
        /// </summary>
        bool CheckTheme<IColorTheme>();

        bool IsDefaultMode();

        IObservable<IColorTheme> OnColorThemeChangeObservable { get; }
    }
}
