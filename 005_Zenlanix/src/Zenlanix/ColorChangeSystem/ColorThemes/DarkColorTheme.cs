/*
 * Builds the dark colour scheme as an in-memory table that maps each UI page or dialog type to a
 * list of content-type and colour pairs. The constructor creates the shared pageColorThemes list
 * and then calls InitPages, which appends one PageColorTheme per page type, each type appearing
 * once. Every entry comes from CreateThemeItem, which turns a hex string into a UnityEngine Color
 * through SetColor, so all parsing of the table happens during construction. AddPageData is a
 * second way in: it copies entries from a ColorDataComponent into a new PageColorTheme keyed by a
 * generic type and appends it to the same list, after the InitPages tables.
 */
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem.Data;

using Zenlanix.UiManagment.Pages;
using UnityEngine;

namespace Zenlanix.ColorChangeSystem.ColorThemes
{
    /// <summary>
    /// The only state is pageColorThemes, and an instance is fully built when the constructor
    /// returns, so callers can read the list straight away. Each new instance parses every hex
    /// string again and gets its own separate list; nothing is shared between instances.
    /// </summary>
    public class DarkColorTheme : IColorTheme
    {
        /// <summary>
        /// Ordered list of per-page colour tables: the InitPages tables in source order, then any
        /// tables appended later through AddPageData. The setter is public, so assigning a new list
        /// replaces the whole table, including everything InitPages built. AddPageData then appends
        /// to whatever list was assigned, and if null was assigned its next Add throws a
        /// NullReferenceException.
        /// </summary>
        public List<PageColorTheme> pageColorThemes { get; set; }
        /// <summary>
        /// Runs the whole build synchronously. Every hex string in the table is parsed here, so
        /// construction time grows with the number of entries written in InitPages.
        /// </summary>
        public DarkColorTheme()
        {
            // This must come before InitPages, which calls Add on this list. If the property were
            // still null, the first Add inside InitPages would throw a NullReferenceException.
            pageColorThemes = new List<PageColorTheme>();
            // After this call the list holds the fixed dark-scheme tables, one PageColorTheme per
            // page class listed in InitPages, in the order they are written there.
            InitPages();
        }
        /// <summary>
        /// Appends one more page table whose key is typeof(T) and whose entries come from
        /// colorDataComponent.pageColorData. T has no constraint and is used only through typeof,
        /// so any type can serve as the key. No search is made for an existing table with the same
        /// page type. Calling this for a type InitPages already covers, or calling it twice for one
        /// type, leaves two PageColorTheme objects for that type in the list. A null
        /// colorDataComponent or a null pageColorData throws a NullReferenceException before
        /// anything is added.
        /// </summary>
        void AddPageData<T>(ColorDataComponent colorDataComponent)
        {
            // The page object is built in full before the final Add. If copying an entry throws,
            // pageColorThemes is left exactly as it was.
            PageColorTheme page = new PageColorTheme();
            // typeof(T) is the key this table is stored under. It is the same kind of value
            // InitPages stores through typeof on each page class.
            page.pageType = typeof(T);
            // Starts empty. If pageColorData has no elements, the page is still appended, with an
            // empty item list.
            page.itemTypeData = new List<ItemTypeData>();

            // List.ForEach visits the source elements in index order, so the new page keeps the
            // component's order and any repeated contentType values. Each element's contentType
            // becomes contentTypes and its colorPalette becomes color. The value is assigned
            // directly and does not pass through SetColor.
            colorDataComponent.pageColorData.ForEach(x =>
            {
                // One ItemTypeData is created per source element. For example, a component with
                // three pageColorData elements yields a page with three items, in the same order.
                page.itemTypeData.Add(new ItemTypeData()
                {
                    contentTypes = x.contentType,
                    color = x.colorPalette
                });
            });
            // Lands after all the InitPages tables. The order of AddPageData calls decides the
            // order of these extra tables in the list.
            pageColorThemes.Add(page);
        }
        /// <summary>
        /// Hard-coded table of colours for every page and dialog in the dark scheme. Within one
        /// page, a content type may be listed more than once (for example tagPanel and belterixLogo
        /// in MainSettingsPage, or bottomNextBackButton in DefaultLayoutPage). Every listed entry
        /// is kept, in source order. Content types not listed for a page get no entry for that
        /// page.
        /// </summary>
        void InitPages()
        {
            // Main menu table. Besides text and icon entries, it lists nine numbered
            // backgroundElement slots. Slots _2 and _3 share #00111C and slots _5 and _6 share
            // #001C2C, but each slot is its own content type with its own entry. The block ends
            // with the dropdown set and the confirm and deny triples (normal, hovered, pressed)
            // that recur on many pages below: #00B3FE, #70CEF6, #0778DB for confirm and #CBDAE1,
            // #FFFFFF, #0778DB for deny.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(MainMenuPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.simpleText, "#878787"),
                    CreateThemeItem(ContentTypes.headerText, "#CDCDCD"),
                    CreateThemeItem(ContentTypes.performanceAnalysisTopPart, "#B7BDC2"),
                    CreateThemeItem(ContentTypes.performanceAnalysisBottomPart, "#142E3F"),
                    CreateThemeItem(ContentTypes.bottomBlueBackground, "#FFFFFF"),
                    CreateThemeItem(ContentTypes.settingsIcons,     "#000000"),
					CreateThemeItem(ContentTypes.circleButton,      "#C5C5C5"),
					CreateThemeItem(ContentTypes.deviceIcon,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.couchIcon,         "#00B3FE"),
					CreateThemeItem(ContentTypes.whiteLogos,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.backgroundSky,     "#062A42"),
					CreateThemeItem(ContentTypes.backgroundElements,"#406B86"),
					CreateThemeItem(ContentTypes.frontBackground,   "#FFFFFF"),
					CreateThemeItem(ContentTypes.rotatingIcon,      "#FFFFFF"),
                    CreateThemeItem(ContentTypes.backgroundElement_1, "#000F18"),
                    CreateThemeItem(ContentTypes.backgroundElement_2, "#00111C"),
                    CreateThemeItem(ContentTypes.backgroundElement_3, "#00111C"),
                    CreateThemeItem(ContentTypes.backgroundElement_4, "#001825"),
                    CreateThemeItem(ContentTypes.backgroundElement_5, "#001C2C"),
                    CreateThemeItem(ContentTypes.backgroundElement_6, "#001C2C"),
                    CreateThemeItem(ContentTypes.backgroundElement_7, "#002034"),
                    CreateThemeItem(ContentTypes.backgroundElement_8, "#163E5A"),
                    CreateThemeItem(ContentTypes.backgroundElement_9, "#FFFFFF"),
                    CreateThemeItem(ContentTypes.dropdownMenuBackground, "#434A51"),
					CreateThemeItem(ContentTypes.dropdownMenuSeparator,  "#DDDDDD"),
					CreateThemeItem(ContentTypes.dropdownMenuText,       "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		        }
            });
            // Same content types, hex values and order as the main menu table above, entry for
            // entry, but built as separate ItemTypeData objects in a separate list. Editing a
            // colour in one block does not change the other, so a change meant for both has to be
            // written in each.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(UniversalHeaderPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.simpleText, "#878787"),
                    CreateThemeItem(ContentTypes.headerText, "#CDCDCD"),
                    CreateThemeItem(ContentTypes.performanceAnalysisTopPart, "#B7BDC2"),
                    CreateThemeItem(ContentTypes.performanceAnalysisBottomPart, "#142E3F"),
                    CreateThemeItem(ContentTypes.bottomBlueBackground, "#FFFFFF"),
                    CreateThemeItem(ContentTypes.settingsIcons,     "#000000"),
					CreateThemeItem(ContentTypes.circleButton,      "#C5C5C5"),
					CreateThemeItem(ContentTypes.deviceIcon,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.couchIcon,         "#00B3FE"),
					CreateThemeItem(ContentTypes.whiteLogos,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.backgroundSky,     "#062A42"),
					CreateThemeItem(ContentTypes.backgroundElements,"#406B86"),
					CreateThemeItem(ContentTypes.frontBackground,   "#FFFFFF"),
					CreateThemeItem(ContentTypes.rotatingIcon,      "#FFFFFF"),
                    CreateThemeItem(ContentTypes.backgroundElement_1, "#000F18"),
                    CreateThemeItem(ContentTypes.backgroundElement_2, "#00111C"),
                    CreateThemeItem(ContentTypes.backgroundElement_3, "#00111C"),
                    CreateThemeItem(ContentTypes.backgroundElement_4, "#001825"),
                    CreateThemeItem(ContentTypes.backgroundElement_5, "#001C2C"),
                    CreateThemeItem(ContentTypes.backgroundElement_6, "#001C2C"),
                    CreateThemeItem(ContentTypes.backgroundElement_7, "#002034"),
                    CreateThemeItem(ContentTypes.backgroundElement_8, "#163E5A"),
                    CreateThemeItem(ContentTypes.backgroundElement_9, "#FFFFFF"),
                    CreateThemeItem(ContentTypes.dropdownMenuBackground, "#434A51"),
					CreateThemeItem(ContentTypes.dropdownMenuSeparator,  "#DDDDDD"),
					CreateThemeItem(ContentTypes.dropdownMenuText,       "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		        }
            });
            // A third copy of the main menu table's entries, again built as its own list. The
            // sign-out dialog therefore carries all nine backgroundElement slots and the dropdown
            // set along with its button triples, and a value change shared by these three blocks
            // has to be made three times.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SignOutDialogPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.simpleText, "#878787"),
                    CreateThemeItem(ContentTypes.headerText, "#CDCDCD"),
                    CreateThemeItem(ContentTypes.performanceAnalysisTopPart, "#B7BDC2"),
                    CreateThemeItem(ContentTypes.performanceAnalysisBottomPart, "#142E3F"),
                    CreateThemeItem(ContentTypes.bottomBlueBackground, "#FFFFFF"),
                    CreateThemeItem(ContentTypes.settingsIcons,     "#000000"),
					CreateThemeItem(ContentTypes.circleButton,      "#C5C5C5"),
					CreateThemeItem(ContentTypes.deviceIcon,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.couchIcon,         "#00B3FE"),
					CreateThemeItem(ContentTypes.whiteLogos,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.backgroundSky,     "#062A42"),
					CreateThemeItem(ContentTypes.backgroundElements,"#406B86"),
					CreateThemeItem(ContentTypes.frontBackground,   "#FFFFFF"),
					CreateThemeItem(ContentTypes.rotatingIcon,      "#FFFFFF"),
                    CreateThemeItem(ContentTypes.backgroundElement_1, "#000F18"),
                    CreateThemeItem(ContentTypes.backgroundElement_2, "#00111C"),
                    CreateThemeItem(ContentTypes.backgroundElement_3, "#00111C"),
                    CreateThemeItem(ContentTypes.backgroundElement_4, "#001825"),
                    CreateThemeItem(ContentTypes.backgroundElement_5, "#001C2C"),
                    CreateThemeItem(ContentTypes.backgroundElement_6, "#001C2C"),
                    CreateThemeItem(ContentTypes.backgroundElement_7, "#002034"),
                    CreateThemeItem(ContentTypes.backgroundElement_8, "#163E5A"),
                    CreateThemeItem(ContentTypes.backgroundElement_9, "#FFFFFF"),
                    CreateThemeItem(ContentTypes.dropdownMenuBackground, "#434A51"),
					CreateThemeItem(ContentTypes.dropdownMenuSeparator,  "#DDDDDD"),
					CreateThemeItem(ContentTypes.dropdownMenuText,       "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		}
            });
            // Search dialog table. Its frontBackground is #142E3F, the same frontBackground value
            // used by the loading, exit, subscription, upload-limit, parameter-selection,
            // connection-info and both session-recovery tables. blueButton and blueButtonText are
            // both #FFFFFF here, and the standard confirm and deny triples close the list.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SearchDialogPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.rotatingIcon, "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.backBackground, "#22425A"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		}
            });
            // Player selection table. It has no confirm or deny entries and covers text, icons,
            // selection, slider, table-row and dropdown colours. tableRowHighlighted is #3D5E72
            // here, while the layout table below uses #173340 for the same content type. Each
            // PageColorTheme carries its own complete list and nothing is inherited between pages,
            // so a value shared by several pages must be repeated in each block.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(PlayerSelectionPage),
                itemTypeData = new List<ItemTypeData>()
                {
                   CreateThemeItem (ContentTypes.headerText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.simpleText, "#CBDAE1"),
					CreateThemeItem (ContentTypes.selectedColorText,  "#0B1E2A"),
					CreateThemeItem (ContentTypes.settingsIcons,      "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueButtonsIcons,   "#CBDAE1"),
					CreateThemeItem (ContentTypes.selectedObject,     "#00A3E5"),
					CreateThemeItem (ContentTypes.backBackground,     "#4C6D8B"),
					CreateThemeItem (ContentTypes.inputBackground,    "#193745"),
					CreateThemeItem (ContentTypes.innerBorder,        "#0973A0"),
					CreateThemeItem (ContentTypes.backgroundDark,     "#0B1E2B"),
					CreateThemeItem (ContentTypes.sliderBg,           "#10212D"),
					CreateThemeItem (ContentTypes.sliderBgBorder,     "#5F8AA4"),
					CreateThemeItem (ContentTypes.tableRowLight,      "#222D35"),
					CreateThemeItem (ContentTypes.tableRowDark,       "#16212A"),
					CreateThemeItem (ContentTypes.tableRowHighlighted,"#3D5E72"),
					CreateThemeItem (ContentTypes.dropdownMenuBackground, "#434A51"),
					CreateThemeItem (ContentTypes.dropdownMenuSeparator,  "#DDDDDD"),
					CreateThemeItem (ContentTypes.dropdownMenuText,       "#FFFFFF"),
		}
            });

            // Exit dialog table with thirteen entries. The subscription options and upload-limit
            // tables further down repeat these thirteen entries with the same values and in the
            // same order. loadingLine is #00B3FE, the same value as the normal confirm state.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(ExitApplicationPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.blueButtonText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueText, "#56CBFF"),
					CreateThemeItem (ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.blueButton, "#FFFFFF"),
					CreateThemeItem (ContentTypes.loadingLine, "#00B3FE"),
					CreateThemeItem (ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		}
            });
            // In this block some content types are listed twice with different colours:
            // backgroundDark with #1D3748 and #0B1E2B, and belterixLogo with #CDCDCD and #FFFFFF.
            // Both entries stay in the list.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(MainSettingsPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText,          "#CDCDCD"),
					CreateThemeItem(ContentTypes.tabsText,            "#767676"),
					CreateThemeItem(ContentTypes.headerTextGrey,      "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleTextGrey,      "#CDCDCD"),
					CreateThemeItem(ContentTypes.tipText,             "#CDCDCD"),
					CreateThemeItem(ContentTypes.headerBackground,    "#1D3748"),
					CreateThemeItem(ContentTypes.backBackground,      "#1D3748"),
					CreateThemeItem(ContentTypes.backgroundDark,      "#1D3748"),
					CreateThemeItem(ContentTypes.tabsBackgroundSelected,"#CDCDCD"),
					CreateThemeItem(ContentTypes.tipBackground,       "#CDCDCD"),
					CreateThemeItem(ContentTypes.circleButton,        "#C5C5C5"),
					CreateThemeItem(ContentTypes.settingsIcons,       "#000000"),
					CreateThemeItem(ContentTypes.tabsIcons,           "#9F9A9A"),
					CreateThemeItem(ContentTypes.belterixLogo,        "#CDCDCD"),
					CreateThemeItem(ContentTypes.toggleBackgroundActive,  "#CDCDCD"),
					CreateThemeItem(ContentTypes.toggleBackgroundUnactive,"#CDCDCD"),
					CreateThemeItem(ContentTypes.knob,                 "#000000"),
					CreateThemeItem(ContentTypes.infoButton,           "#000000"),
					CreateThemeItem(ContentTypes.separators,           "#000000"),
					CreateThemeItem(ContentTypes.langTabHeaderText,    "#000000"),
					CreateThemeItem(ContentTypes.langTabText,          "#FFFFFF"),
					CreateThemeItem(ContentTypes.circleLangText,       "#FFFFFF"),
					CreateThemeItem(ContentTypes.langPanel,            "#B7BDC2"),
					CreateThemeItem(ContentTypes.langCircle,           "#031927"),
					CreateThemeItem(ContentTypes.tabOutline,           "#56CBFF"),
					CreateThemeItem(ContentTypes.unitGreyHeaderText,   "#FFFFFF"),
					CreateThemeItem(ContentTypes.unitGreyText,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.unitTabGreyText,         "#55646E"),
					CreateThemeItem(ContentTypes.unitTabBlackText,         "#000000"),
					CreateThemeItem(ContentTypes.unitPanel,             "#B7BDC2"),
					CreateThemeItem(ContentTypes.radioButtonBackground,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.radioButtonSelected,    "#FFFFFF"),
					CreateThemeItem(ContentTypes.tabCornerUnits,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleText,       "#CDCDCD"),
					CreateThemeItem(ContentTypes.inputFieldText,   "#CDCDCD"),
					CreateThemeItem(ContentTypes.tagText,   "#CDCDCD"),
CreateThemeItem(ContentTypes.tabsTextsWhite,   "#CDCDCD"),
					CreateThemeItem(ContentTypes.inputBackground,    "#193745"),
					CreateThemeItem(ContentTypes.closeButton,        "#031927"),
					CreateThemeItem(ContentTypes.editButton,        "#031927"),
					CreateThemeItem(ContentTypes.simpleTextGreyPlaceholder,   "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueButtonText,    "#000000"),
					CreateThemeItem(ContentTypes.searchForDeviceBackground,"#000000"),
					CreateThemeItem(ContentTypes.deviceQuestionMark,  "#000000"),
					CreateThemeItem(ContentTypes.blueButton,           "#000000"),
					CreateThemeItem(ContentTypes.dashes,               "#000000"),
					CreateThemeItem(ContentTypes.tab,              "#FFFFFF"),
					CreateThemeItem(ContentTypes.tagPanel,            "#4C6D8B"),
					CreateThemeItem(ContentTypes.rotatingIcon, "#CDCDCD"),
					CreateThemeItem(ContentTypes.settingsPencil, "#CDCDCD"),
					CreateThemeItem(ContentTypes.belterixLogo, "#FFFFFF"),
					CreateThemeItem(ContentTypes.backgroundDark, "#0B1E2B"),
					CreateThemeItem(ContentTypes.settingsButtonsTextColor, "#CBDAE1"),
					CreateThemeItem(ContentTypes.settingsTextColor, "#C2C5C6"),
					CreateThemeItem(ContentTypes.blueButtonsIcons, "#CBDAE1"),
					CreateThemeItem(ContentTypes.frontBackground, "#193745"),
					CreateThemeItem(ContentTypes.tagPanel, "#4C6D8B"),
					CreateThemeItem(ContentTypes.closeButtonIcon, "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		}
            });
            // Parameter selection table, the only one with parameterPanelBackground. It has no
            // confirm or deny entries. parameterPanelBackgroundSelected is #CDCDCD here, while the
            // layout table gives the same content type #000000, so the two pages get different
            // selected-panel values.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(AvgParameterSelectionPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem(ContentTypes.simpleText, "#CDCDCD"),
					CreateThemeItem(ContentTypes.simpleTextGrey, "#CDCDCD"),
					CreateThemeItem(ContentTypes.regularTextSelected, "#031927"),
					CreateThemeItem(ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem(ContentTypes.parameterPanelBackground, "#395B72"),
					CreateThemeItem(ContentTypes.parameterPanelBackgroundSelected,"#CDCDCD"),
					CreateThemeItem(ContentTypes.closeButtonIcon, "#FFFFFF"),
					CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
		}
            });
            // Layout table, the longest list. Several content types repeat with different values:
            // simpleText and reportIcon go #CDCDCD then #FFFFFF, arrows and disabledText go
            // #000000 then #CDCDCD, and blueButtonsIcons and blueButtonText go #000000 then
            // #FFFFFF. bottomNextBackButton, bottomButtonsTexts and blueButton repeat with equal
            // values. Every repeat stays in the list. The run from a bottomNextBackButton and
            // bottomButtonsTexts pair through blueButtonText matches the reports table.
            // flightViewGrassBack and flightViewGrassFront use lowercase hex, which SetColor
            // parses the same way.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(DefaultLayoutPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.playerNameText,   "#DEDEDE"),
					CreateThemeItem (ContentTypes.dateTextGrey,   "#5F8AA4"),
					CreateThemeItem (ContentTypes.avgText,   "#74A8C8"),
					CreateThemeItem(ContentTypes.shotNodeText, "#CBDAE1"),
					CreateThemeItem(ContentTypes.backgroundDark, "#081C29"),
					CreateThemeItem(ContentTypes.backgroundWhite, "#27516C"),
					CreateThemeItem(ContentTypes.circleButton, "#C5C5C5"),
					CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
					CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem(ContentTypes.newShotGroupIcons, "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueButtonsIcons, "#000000"),
					CreateThemeItem(ContentTypes.belterixLogo,          "#FFFFFF"),
					CreateThemeItem(ContentTypes.newShotPanelText,      "#CBDAE1"),
					CreateThemeItem(ContentTypes.headerBackground,         "#162E40"),
					CreateThemeItem(ContentTypes.deviceIcon,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.reportIcon,      "#CDCDCD"),
					CreateThemeItem(ContentTypes.simpleText,      "#CDCDCD"),
					CreateThemeItem(ContentTypes.headerText,      "#FFFFFF"),
CreateThemeItem(ContentTypes.unitGreyText,      "#0D75A1"),
                    CreateThemeItem(ContentTypes.closeButton,                   "#CDCDCD"),
					CreateThemeItem(ContentTypes.selectedObject,   "#56CBFF"),
					CreateThemeItem(ContentTypes.gridIcons, "#CDCDCD"),
					CreateThemeItem(ContentTypes.toggleBackgroundActive,            "#FFFFFF"), 
					CreateThemeItem(ContentTypes.toggleBackgroundUnactive,          "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
					CreateThemeItem(ContentTypes.knob,               "#FFFFFF"),
					CreateThemeItem(ContentTypes.separators,         "#DBDEE0"),
					CreateThemeItem(ContentTypes.radioButtonSelected, "#CDCDCD"),
					CreateThemeItem(ContentTypes.radioButtonBackground, "#CDCDCD"),
					CreateThemeItem(ContentTypes.scrollBarColor,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.shotgroupTabBackground, "#041C2C"), 
					CreateThemeItem(ContentTypes.shotDataPanelTextHeader, "#CDCDCD"),
					CreateThemeItem(ContentTypes.shotDataPanelTextValue,  "#CDCDCD"),
					CreateThemeItem(ContentTypes.shotDataPanelTextGrey,  "#878787"),
					CreateThemeItem(ContentTypes.shotGroupText, "#CDCDCD"),
					CreateThemeItem(ContentTypes.flightViewBackground,  "#4C6D8B"),
					CreateThemeItem(ContentTypes.flightViewGridBackground,  "#0B1E2B"),
					CreateThemeItem(ContentTypes.clubViewBackground,  "#FFFF00"),
					CreateThemeItem(ContentTypes.shotDataPanelBackground,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.rotatingIcon, "#FFFFFF"),
					CreateThemeItem(ContentTypes.backgroundShotTreeGroupElement, "#071B29"),
					CreateThemeItem(ContentTypes.backgroundShotTreeGroupElementCollapsed, "#319FCF"),
					CreateThemeItem(ContentTypes.backgroundShotTreeShotElement, "#193745"),
					CreateThemeItem(ContentTypes.backgroundShotTreeShotElementCollapsed, "#319FCF"),
					CreateThemeItem(ContentTypes.disabledText, "#000000"),
					CreateThemeItem(ContentTypes.minusButton, "#000000"),
					CreateThemeItem(ContentTypes.plusButton, "#000000"),
					CreateThemeItem(ContentTypes.parameterPanelBackgroundSelected, "#000000"),
					CreateThemeItem(ContentTypes.simpleTextGrey, "#878787"),

					CreateThemeItem(ContentTypes.clubViewLines, "#000000"),
					CreateThemeItem(ContentTypes.clubViewSpinArrow,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.clubViewBlueLines,  "#000000"),
					CreateThemeItem(ContentTypes.arrows, "#000000"),
					CreateThemeItem(ContentTypes.ballOutline, "#000000"),
					CreateThemeItem(ContentTypes.tab, "#000000"),
					CreateThemeItem(ContentTypes.selectedTab, "#000000"),
					CreateThemeItem(ContentTypes.flightViewLines,  "#5F8AA4"),
					CreateThemeItem(ContentTypes.flightViewGridLabelColor,  "#CBDAE1"),
					CreateThemeItem(ContentTypes.flightViewBallLanding,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.flightViewGrassBack,  "#3d5f70"),
					CreateThemeItem(ContentTypes.flightViewGrassFront,  "#bbdef0"),
					CreateThemeItem(ContentTypes.blueButtonText, "#000000"),
					CreateThemeItem(ContentTypes.reportIcon, "#FFFFFF"),
					CreateThemeItem(ContentTypes.dataPanelBackground, "#1A2E3C"),
					CreateThemeItem(ContentTypes.closeButtonIcon,     "#CDCDCD"),
					CreateThemeItem(ContentTypes.bottomDataTileGreyText, "#1A2E3C"),
					CreateThemeItem(ContentTypes.clubViewBackgroundImage,  "#3D5E72"),
					CreateThemeItem(ContentTypes.clubViewTextLight, "#CBDAE1"),
					CreateThemeItem(ContentTypes.clubViewTextDark,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.dropdownMenuBackground,   "#434A51"),
					CreateThemeItem(ContentTypes.dropdownMenuSeparator,    "#DDDDDD"),
					CreateThemeItem(ContentTypes.dropdownMenuText,         "#FFFFFF"),

					// tables
					CreateThemeItem(ContentTypes.tableText,                "#CDCDCD"),
					CreateThemeItem(ContentTypes.tableBackground,          "#4C6D8B"),
					CreateThemeItem(ContentTypes.lightLines,               "#000000"),
					CreateThemeItem(ContentTypes.darkLines,                "#000000"),
					CreateThemeItem(ContentTypes.eyeIcon,                  "#000000"),
					CreateThemeItem(ContentTypes.checkbox,                 "#000000"),
					CreateThemeItem(ContentTypes.checkboxArrow,            "#000000"),
					CreateThemeItem(ContentTypes.tableHeaderText,          "#FFFFFF"),
					CreateThemeItem(ContentTypes.tableHeaderUnitText,      "#74A8C8"),
					CreateThemeItem(ContentTypes.tableBodyText,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.tableBodyText2,           "#CBDAE1"),
					CreateThemeItem(ContentTypes.tableHeaderImage,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.tableBodyImage,           "#0B1E2B"),
					CreateThemeItem(ContentTypes.tableSeparatorImage,      "#000000"),
					CreateThemeItem(ContentTypes.tableRowDark,             "#16212A"),
					CreateThemeItem(ContentTypes.tableRowLight,             "#222D35"),
					CreateThemeItem(ContentTypes.tableRowHighlighted,             "#173340"),
					CreateThemeItem(ContentTypes.tableIcon,                "#CDCDCD"),
					CreateThemeItem(ContentTypes.tableIconUnactive,        "#000000"),
					CreateThemeItem(ContentTypes.tableCheckboxBackground,  "#FFFFFF"),
					CreateThemeItem(ContentTypes.tableCheckboxSelected,    "#FFFFFF"),
					CreateThemeItem(ContentTypes.belterixLogo,             "#FFFFFF"),
					CreateThemeItem(ContentTypes.activeEyeSelected,        "#CBDAE1"),
					CreateThemeItem(ContentTypes.activeEyeUnselected,      "#CBDAE1"),
					CreateThemeItem(ContentTypes.unactiveEyeSelected,      "#5F8AA4"),
					CreateThemeItem(ContentTypes.unactiveEyeUnselected,    "#5F8AA4"),
					CreateThemeItem(ContentTypes.bottomNextBackButton,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.bottomButtonsTexts,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.bottomNextBackButton,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.bottomButtonsTexts,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.backBackground,         "#27516C"),
					CreateThemeItem(ContentTypes.frontBackground,         "#27516C"),
					CreateThemeItem(ContentTypes.simpleText,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.arrows,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.disabledText,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueButton,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButtonText,         "#FFFFFF"),

					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
		}
            });
            // Create/edit player table. It has the common deny triple but no confirm triple.
            // inputBackground is #CBDAE1 here, unlike the #193745 that the settings,
            // player-selection, shot-group and analysis tables give inputBackground. Its
            // frontBackground value #071C29 appears in no other table.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(CreateEditPlayer),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText,            "#CBDAE1"),
					CreateThemeItem (ContentTypes.blueText,              "#00B3FE"),
					CreateThemeItem (ContentTypes.simpleText,            "#CBDAE1"),
					CreateThemeItem (ContentTypes.closeButtonIcon,       "#CBDAE1"),
					CreateThemeItem (ContentTypes.blueButtonsIcons,      "#00B3FE"),
					CreateThemeItem (ContentTypes.inputBackground,       "#CBDAE1"),
					CreateThemeItem (ContentTypes.frontBackground,       "#071C29"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		        }
            });
            // EULA table. Its deny triple differs from the common one: #FFFFFF, #70CEF6, #0778DB.
            // The normal deny state takes the value other pages give hovered deny, and the hovered
            // state reuses the confirm-hover value. blueButtonText is #0B1E2A, as on the
            // licensing, login and password pages.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(EulaPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.confirmButton,            "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,     "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,     "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,               "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonHovered,        "#70CEF6"),
					CreateThemeItem(ContentTypes.denyButtonPressed,        "#0778DB"),
					CreateThemeItem(ContentTypes.blueButtonText,           "#0B1E2A"),
					CreateThemeItem(ContentTypes.simpleText,               "#BCBDCB"),
					CreateThemeItem(ContentTypes.defaultColorImage,                 "#FFFFFF"),
				}
            });

            // Reports table with ten entries. Their types, values and order are identical to the
            // closing run of the layout table, except that bottomNextBackButton and
            // bottomButtonsTexts are listed once each here.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(ReportsPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.bottomNextBackButton,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.bottomButtonsTexts,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.backBackground,         "#27516C"),
					CreateThemeItem(ContentTypes.frontBackground,         "#27516C"),
					CreateThemeItem(ContentTypes.simpleText,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.arrows,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.disabledText,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueButton,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButtonText,         "#FFFFFF"),
					}
            });

            // End-session dialog table; the send-session table further down repeats it entry for
            // entry. frontBackground is #072F49, shared with the canvas loading table, rather than
            // the #142E3F of the exit and loading dialogs.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(EndSessionDialog),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.frontBackground,    "#072F49"),
					CreateThemeItem(ContentTypes.headerText,         "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueText,         "#56CBFF"),
					CreateThemeItem(ContentTypes.blueButton,           "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueButtonText,           "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		}
            });
            // The shortest table, with only simpleText and frontBackground, both #FFFFFF. This
            // theme gives no entry for any other content type on this page.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(BallStatusPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.simpleText,            "#FFFFFF"),
                    CreateThemeItem(ContentTypes.frontBackground,       "#FFFFFF")
                }
            });
            // New shot group table. currentGroupBg (#193745) and currentGroupBorder (#5F8AA4) each
            // appear twice with equal values. The ball gradient pairs list Bg2 before Bg1, while
            // the slider, highlighted and club pairs list Bg1 first. Each entry pairs its own type
            // with its own colour, so this ordering only affects positions in the list.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(NewShotGroupPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.currentGroupBg,              "#193745"),
					CreateThemeItem(ContentTypes.currentGroupBorder,          "#5F8AA4"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.settingsIcons,               "#FFFFFF"),
					CreateThemeItem(ContentTypes.headerText,                  "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleText,                  "#CBDAE1"),
					CreateThemeItem(ContentTypes.selectedColorText,           "#0B1E2A"),
					CreateThemeItem(ContentTypes.blueText,                    "#5F8AA4"),
					CreateThemeItem(ContentTypes.simpleTextGrey,              "#C2C5C6"),
					CreateThemeItem(ContentTypes.tagText,                     "#FFFFFF"),
					CreateThemeItem(ContentTypes.sliderBg,                    "#10212D"),
					CreateThemeItem(ContentTypes.sliderBgBorder,              "#5F8AA4"),
					CreateThemeItem(ContentTypes.sliderGradientBg1,           "#1B2931"),
					CreateThemeItem(ContentTypes.sliderGradientBg2,           "#364048"),
					CreateThemeItem(ContentTypes.currentGroupBorder,          "#5F8AA4"),
					CreateThemeItem(ContentTypes.currentGroupBg,              "#193745"),
					CreateThemeItem(ContentTypes.highlightedGradientBg1,      "#8B99A8"),
					CreateThemeItem(ContentTypes.highlightedGradientBg2,      "#CBDAE1"),
					CreateThemeItem(ContentTypes.unselectedClubGradientBg1,   "#828282"),
					CreateThemeItem(ContentTypes.unselectedClubGradientBg2,   "#272727"),
					CreateThemeItem(ContentTypes.selectedClubGradientBg1,     "#358FC6"),
					CreateThemeItem(ContentTypes.selectedClubGradientBg2,     "#041E2E"),
					CreateThemeItem(ContentTypes.selectedClubText,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.unselectedClubText,          "#FFFFFF"),
					CreateThemeItem(ContentTypes.backBackground,              "#4C6D8B"),
					CreateThemeItem(ContentTypes.frontBackground,             "#193745"),
					CreateThemeItem(ContentTypes.inputBackground,             "#193745"),
					CreateThemeItem(ContentTypes.backgroundDark,              "#0B1E2B"),
					CreateThemeItem(ContentTypes.tagPanel,                    "#193745"),
					CreateThemeItem(ContentTypes.analysisTagsUnselected,      "#0973A0"),
					CreateThemeItem(ContentTypes.analysisTagsSelected,        "#48A3CC"),
					CreateThemeItem(ContentTypes.outerGradientBorder1,        "#9AE0FF"),
					CreateThemeItem(ContentTypes.outerGradientBorder2,        "#2B5977"),
					CreateThemeItem(ContentTypes.innerBorder,                 "#3D5E72"),
					CreateThemeItem(ContentTypes.unselectedBallGradientBg2,   "#1B2931"),
					CreateThemeItem(ContentTypes.unselectedBallGradientBg1,   "#364048"),
					CreateThemeItem(ContentTypes.selectedBallGradientBg2,     "#56CBFF"),
					CreateThemeItem(ContentTypes.selectedBallGradientBg1,     "#00B3FE"),
					CreateThemeItem(ContentTypes.ballIcons,                   "#C2C5C6"),
                    CreateThemeItem(ContentTypes.ballIconsActive,             "#0B1E2A"),
					CreateThemeItem(ContentTypes.shotNodeToggle,        "#071B29"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
		}
            });
            // Analysis configuration table. It has the same entries as the new shot group table up
            // to ballIconsActive, including the duplicated currentGroupBg and currentGroupBorder,
            // plus highlightColorImage (#AECDE1) after analysisTagsSelected. It then has the
            // dropdown set instead of shotNodeToggle, followed by the deny and confirm triples in
            // the same order as that table.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(AnalysisConfigurationPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.currentGroupBg,              "#193745"),
					CreateThemeItem(ContentTypes.currentGroupBorder,          "#5F8AA4"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.settingsIcons,               "#FFFFFF"),
					CreateThemeItem(ContentTypes.headerText,                  "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleText,                  "#CBDAE1"),
					CreateThemeItem(ContentTypes.selectedColorText,           "#0B1E2A"),
					CreateThemeItem(ContentTypes.blueText,                    "#5F8AA4"),
					CreateThemeItem(ContentTypes.simpleTextGrey,              "#C2C5C6"),
					CreateThemeItem(ContentTypes.tagText,                     "#FFFFFF"),
					CreateThemeItem(ContentTypes.sliderBg,                    "#10212D"),
					CreateThemeItem(ContentTypes.sliderBgBorder,              "#5F8AA4"),
					CreateThemeItem(ContentTypes.sliderGradientBg1,           "#1B2931"),
					CreateThemeItem(ContentTypes.sliderGradientBg2,           "#364048"),
					CreateThemeItem(ContentTypes.currentGroupBorder,          "#5F8AA4"),
					CreateThemeItem(ContentTypes.currentGroupBg,              "#193745"),
					CreateThemeItem(ContentTypes.highlightedGradientBg1,      "#8B99A8"),
					CreateThemeItem(ContentTypes.highlightedGradientBg2,      "#CBDAE1"),
					CreateThemeItem(ContentTypes.unselectedClubGradientBg1,   "#828282"),
					CreateThemeItem(ContentTypes.unselectedClubGradientBg2,   "#272727"),
					CreateThemeItem(ContentTypes.selectedClubGradientBg1,     "#358FC6"),
					CreateThemeItem(ContentTypes.selectedClubGradientBg2,     "#041E2E"),
					CreateThemeItem(ContentTypes.selectedClubText,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.unselectedClubText,          "#FFFFFF"),
					CreateThemeItem(ContentTypes.backBackground,              "#4C6D8B"),
					CreateThemeItem(ContentTypes.frontBackground,             "#193745"),
					CreateThemeItem(ContentTypes.inputBackground,             "#193745"),
					CreateThemeItem(ContentTypes.backgroundDark,              "#0B1E2B"),
					CreateThemeItem(ContentTypes.tagPanel,                    "#193745"),
					CreateThemeItem(ContentTypes.analysisTagsUnselected,      "#0973A0"),
					CreateThemeItem(ContentTypes.analysisTagsSelected,        "#48A3CC"),
					CreateThemeItem(ContentTypes.highlightColorImage,         "#AECDE1"),
					CreateThemeItem(ContentTypes.outerGradientBorder1,        "#9AE0FF"),
					CreateThemeItem(ContentTypes.outerGradientBorder2,        "#2B5977"),
					CreateThemeItem(ContentTypes.innerBorder,                 "#3D5E72"),
					CreateThemeItem(ContentTypes.unselectedBallGradientBg2,   "#1B2931"),
					CreateThemeItem(ContentTypes.unselectedBallGradientBg1,   "#364048"),
					CreateThemeItem(ContentTypes.selectedBallGradientBg2,     "#56CBFF"),
					CreateThemeItem(ContentTypes.selectedBallGradientBg1,     "#00B3FE"),
					CreateThemeItem(ContentTypes.ballIcons,                   "#C2C5C6"),
                    CreateThemeItem(ContentTypes.ballIconsActive,             "#0B1E2A"),
					CreateThemeItem(ContentTypes.dropdownMenuBackground,   "#434A51"),
					CreateThemeItem(ContentTypes.dropdownMenuSeparator,    "#DDDDDD"),
					CreateThemeItem(ContentTypes.dropdownMenuText,         "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
		}
            });
            // Data tile options table. The second-screen options table below has the same first
            // seventeen content types in the same order; they differ only in headerText,
            // simpleText, knob and defaultColorImage. This table instead ends with
            // dataPanelBackground and two shotDataPanelText entries, whose values match the layout
            // table's.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(DataTileOptionsPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.backgroundWhite, "#27516C"),
					CreateThemeItem (ContentTypes.backgroundDark, "#1A2E3C"),
					CreateThemeItem (ContentTypes.closeButton, "#CDCDCD"),
					CreateThemeItem (ContentTypes.headerText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.simpleText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.toggleBackgroundActive, "#FFFFFF"),
					CreateThemeItem (ContentTypes.toggleBackgroundUnactive, "#FFFFFF"),
					CreateThemeItem (ContentTypes.knob, "#FFFFFF"),
					CreateThemeItem (ContentTypes.scrollBarColor, "#FFFFFF"),
					CreateThemeItem (ContentTypes.selectedObject,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.plusButton,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.minusButton,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.separators,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.defaultColorImage,  "#1A2E3C"),
					CreateThemeItem (ContentTypes.selectedColorImage, "#DBE9EE"),
					CreateThemeItem (ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem (ContentTypes.closeButtonIcon, "#CDCDCD"),
					CreateThemeItem (ContentTypes.dataPanelBackground, "#1A2E3C"),
					CreateThemeItem (ContentTypes.shotDataPanelTextValue,  "#CDCDCD"),
					CreateThemeItem (ContentTypes.shotDataPanelTextGrey,  "#878787"),
		}
            });
            // Loading page table with five entries. rotatingIcon is #CDCDCD here, the value the
            // settings table uses, while the search dialog and recovery-progress tables use
            // #FFFFFF for it.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(LoadingPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.rotatingIcon, "#CDCDCD"),
					CreateThemeItem (ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem (ContentTypes.closeButtonIcon, "#CDCDCD"),
		}
            });
            // Licensing table. The first fourteen entries match the login/create-player table in
            // type, value and order. Six entries are written as object initialisers calling
            // SetColor directly; each is equivalent to a CreateThemeItem call with the same type
            // and hex. The deny triple appears twice with equal values, near the top and at the
            // end, and both copies stay in the list. headerText and simpleText are both #00B3FE
            // here.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(LicensingPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.defaultColorImage,        "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueButtonText, "#0B1E2A"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,      "#0B1E2A"),
                    CreateThemeItem(ContentTypes.playerNameText,        "#5186B9"),
                    CreateThemeItem(ContentTypes.headerText,            "#00B3FE"),
                    CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
                    CreateThemeItem(ContentTypes.textButton,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.textButtonHovered,     "#00B3FE"),
					CreateThemeItem(ContentTypes.textButtonPressed,     "#0778DB"),
                    CreateThemeItem(ContentTypes.defaultButton,         "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultButtonHovered,  "#70CEF6"),
					CreateThemeItem(ContentTypes.defaultButtonPressed,  "#0778DB"),
                    CreateThemeItem(ContentTypes.infoButton,                 "#00B3FE"),
					CreateThemeItem(ContentTypes.simpleText,                 "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultColorText,           "#FFFFFF"),
                    new ItemTypeData()
					{
						contentTypes = ContentTypes.blueText,
						color = SetColor("#5186B9"),
					},
					new ItemTypeData()
					{
						contentTypes = ContentTypes.backBackground,
						color = SetColor("#D9DFE2"),
					},
					new ItemTypeData()
					{
						contentTypes = ContentTypes.bottomButtonsTexts,
						color = SetColor("#162226"),
					},
					new ItemTypeData()
					{
						contentTypes = ContentTypes.exitButton,
						color = SetColor("#CBDAE1"),
					},
					new ItemTypeData()
					{
						contentTypes = ContentTypes.exitButtonHovered,
						color = SetColor("#FFFFFF"),
					},
					new ItemTypeData()
					{
						contentTypes = ContentTypes.exitButtonPressed,
						color = SetColor("#0778DB"),
					},
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
		}
            });
            // Session recovery prompt. Its frontBackground (#142E3F) and headerText (#FFFFFF)
            // match the recovery progress table below, followed by the standard confirm and deny
            // triples.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SessionRecoveryPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.headerText, "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
}
            });
            // Recovery progress table. It uses the same frontBackground and headerText as the
            // recovery prompt, with a rotatingIcon entry in place of button entries.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SessionRecoveryProgressPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.headerText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.rotatingIcon, "#FFFFFF"),
}
            });
            // Connection info popup table. It has a confirm triple but no deny triple. Its last
            // entry has no trailing comma, which C# collection initialisers accept either way.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(PLMConnectionInfoPopup),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.rotatingIcon, "#FFFFFF"),
					CreateThemeItem (ContentTypes.headerText, "#00B3FE"),
					CreateThemeItem (ContentTypes.simpleText, "#CBDAE1"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB")
}
            });
            // Additional information display table. Its deny triple is written in lowercase hex
            // and uses #cbdae0 for the normal state, not the #CBDAE1 used elsewhere. Case makes no
            // difference to the parser, but the last digit does: blue becomes 224/255 ≈ 0.878
            // instead of 225/255 ≈ 0.882. unitGreyText (#74A8C8) and clubViewBackgroundImage
            // (#27516C) also differ from the layout table's values for the same types.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(AdditionalInformationDisplay2),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.dataPanelBackground,   "#1A2E3C"),
					CreateThemeItem(ContentTypes.bottomDataTileGreyText,"#FFFFFF"),
					CreateThemeItem(ContentTypes.shotDataPanelTextValue,"#CDCDCD"),
					CreateThemeItem(ContentTypes.shotDataPanelTextHeader,"#CDCDCD"),
					CreateThemeItem(ContentTypes.shotDataPanelBackground,"#FFFFFF"),
					CreateThemeItem(ContentTypes.shotgroupTabBackground, "#041C2C"),
					CreateThemeItem(ContentTypes.shotDataPanelTextGrey,  "#878787"),
					CreateThemeItem(ContentTypes.unitGreyText,           "#74A8C8"),
				    CreateThemeItem(ContentTypes.clubTabBallText,        "#FFFFFF"),
					CreateThemeItem(ContentTypes.clubViewBackgroundImage,"#27516C"),
					CreateThemeItem(ContentTypes.clubViewTextLight,      "#CDCDCD"),
					CreateThemeItem(ContentTypes.clubViewTextDark,       "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButton,            "#cbdae0"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#ffffff"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778db")
}
            });
            // Second-screen options table. After the seventeen entries it shares with the data
            // tile table, it adds radio-button entries and the same lowercase deny triple as the
            // additional information table. It ends with an exit triple carrying the common deny
            // values #CBDAE1, #FFFFFF, #0778DB.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SecondScreenOptionsPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.backgroundWhite, "#27516C"),
					CreateThemeItem (ContentTypes.backgroundDark, "#1A2E3C"),
					CreateThemeItem (ContentTypes.closeButton, "#CDCDCD"),
					CreateThemeItem (ContentTypes.headerText, "#00B3FE"),
					CreateThemeItem (ContentTypes.simpleText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.toggleBackgroundActive, "#FFFFFF"),
					CreateThemeItem (ContentTypes.toggleBackgroundUnactive, "#FFFFFF"),
					CreateThemeItem (ContentTypes.knob, "#00B3FE"),
					CreateThemeItem (ContentTypes.scrollBarColor, "#FFFFFF"),
					CreateThemeItem (ContentTypes.selectedObject,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.plusButton,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.minusButton,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.separators,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.defaultColorImage,  "#00B3FE"),
					CreateThemeItem (ContentTypes.selectedColorImage, "#DBE9EE"),
					CreateThemeItem (ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem (ContentTypes.closeButtonIcon, "#CDCDCD"),
					CreateThemeItem (ContentTypes.radioButtonBackground, "#FFFFFF"),
					CreateThemeItem (ContentTypes.radioButtonSelected, "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButton,            "#cbdae0"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#ffffff"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778db"),
					CreateThemeItem(ContentTypes.exitButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.exitButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.exitButtonPressed,     "#0778DB"),
}
            });
            // Login/create-player table. It holds the fourteen entries the licensing table opens
            // with, in the same order: the textButton, defaultButton and deny triples, but no
            // confirm triple.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(LoginCreatePlayerPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.defaultColorImage,  "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueButtonText, "#0B1E2A"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,      "#0B1E2A"),
                    CreateThemeItem(ContentTypes.playerNameText,        "#5186B9"),
                    CreateThemeItem(ContentTypes.headerText,            "#00B3FE"),
                    CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
                    CreateThemeItem(ContentTypes.textButton,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.textButtonHovered,     "#00B3FE"),
					CreateThemeItem(ContentTypes.textButtonPressed,     "#0778DB"),
                    CreateThemeItem(ContentTypes.defaultButton,         "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultButtonHovered,  "#70CEF6"),
					CreateThemeItem(ContentTypes.defaultButtonPressed,  "#0778DB"),
					
}
            });
            // Player-creation table. Its entries are a subset of the create/edit player table's,
            // with identical values. It has no simpleText, inputBackground or frontBackground
            // entry.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(CreateFsxLivePlayerPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.blueText,              "#00B3FE"),
					CreateThemeItem(ContentTypes.closeButtonIcon,       "#CBDAE1"),
					CreateThemeItem(ContentTypes.blueButtonsIcons,      "#00B3FE"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
}
            });
            // Information popup table, carrying three button triples: defaultButton, deny and
            // confirm. defaultButton and confirm share the values #00B3FE, #70CEF6, #0778DB.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(InformationPopup),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText,                  "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultColorImage,            "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleText,                  "#5186B9"),
					CreateThemeItem(ContentTypes.blueButtonText,              "#0B1E2A"),
					CreateThemeItem(ContentTypes.defaultButton,               "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultButtonHovered,        "#70CEF6"),
					CreateThemeItem(ContentTypes.defaultButtonPressed,        "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,                  "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,           "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,           "#0778DB"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
}
            });
            // Canvas loading table with three entries. closeButton is #FFFFFF here, while the
            // layout, data tile and second-screen tables use #CDCDCD for it.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(CanvasLoadingPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.frontBackground, "#072F49"),
					CreateThemeItem (ContentTypes.closeButton, "#FFFFFF"),
}
            });
            // Send-session dialog table. It repeats the end-session table's eleven entries with
            // identical values and order.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SendSessionToFSXLive),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.frontBackground, "#072F49"),
					CreateThemeItem (ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.blueText, "#56CBFF"),
					CreateThemeItem (ContentTypes.blueButton, "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueButtonText, "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,             "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,      "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,      "#0778DB"),
}
            });
            // Session browser table. The remove-from-library table further down lists the same
            // first ten content types in order. There, backBackground is #142E3F and
            // frontBackground #031927, instead of #4C6D8B and #0B1E2B, and there is no deny triple
            // like the one ending this list.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SessionBrowserPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText, "#CACACA"),
					CreateThemeItem (ContentTypes.simpleText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.backBackground, "#4C6D8B"),
					CreateThemeItem (ContentTypes.frontBackground, "#0B1E2B"),
					CreateThemeItem (ContentTypes.circleButton, "#C5C5C5"),
					CreateThemeItem (ContentTypes.closeButtonIcon, "#FFFFFF"),
					CreateThemeItem (ContentTypes.tabsIcons, "#C9C9C9"),
					CreateThemeItem (ContentTypes.checkbox, "#C9C9C9"),
					CreateThemeItem (ContentTypes.simpleTextGreyPlaceholder, "#CDCDCD"),
					CreateThemeItem (ContentTypes.inputFieldText, "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButton, "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered, "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
}
            });
            // Subscription options table, with the exit dialog's thirteen entries again in the
            // same values and order.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SubscriptionOptionsPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
					CreateThemeItem(ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
					CreateThemeItem(ContentTypes.loadingLine, "#00B3FE"),
					CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
}
            });
            // Upload-limit table, a third copy of the exit dialog's thirteen entries. A value
            // change meant for all three dialogs has to be written in each block.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(PLMSubscriptionUploadLimitPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText, "#CDCDCD"),
					CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
					CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
					CreateThemeItem(ContentTypes.frontBackground, "#142E3F"),
					CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
					CreateThemeItem(ContentTypes.loadingLine, "#00B3FE"),
					CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
}
            });
            // Remove-from-library table with ten entries and no button triples. Its two background
            // values are its only differences from the first ten entries of the session browser
            // table.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(SessionRemoveLibraryPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText, "#CACACA"),
					CreateThemeItem (ContentTypes.simpleText, "#CDCDCD"),
					CreateThemeItem (ContentTypes.backBackground, "#142E3F"),
					CreateThemeItem (ContentTypes.frontBackground, "#031927"),
					CreateThemeItem (ContentTypes.circleButton, "#C5C5C5"),
					CreateThemeItem (ContentTypes.closeButtonIcon, "#FFFFFF"),
					CreateThemeItem (ContentTypes.tabsIcons, "#C9C9C9"),
					CreateThemeItem (ContentTypes.checkbox, "#C9C9C9"),
					CreateThemeItem (ContentTypes.simpleTextGreyPlaceholder, "#CDCDCD"),
					CreateThemeItem (ContentTypes.inputFieldText, "#FFFFFF"),
}
            });
            // Reset password table. Its confirm triple differs from the common one: #CBDAE1,
            // #FFFFFF, #9CB8C6. The normal and hovered confirm states take the values other pages
            // use for deny, and #9CB8C6 appears only here and in the device connection table. The
            // defaultButton triple carries the usual confirm values instead.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(ResetPasswordPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText,            "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultColorImage,                 "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleText,                 "#5186B9"),
					CreateThemeItem(ContentTypes.tipText,                    "#BCBDCB"),
					CreateThemeItem(ContentTypes.blueButtonText,             "#0B1E2A"),
					CreateThemeItem(ContentTypes.simpleTextGrey,             "#BCBDCB"),
					CreateThemeItem(ContentTypes.selectedColorImage,         "#BCBDCB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
					CreateThemeItem(ContentTypes.defaultButton, "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultButtonHovered, "#70CEF6"),
					CreateThemeItem(ContentTypes.defaultButtonPressed, "#0778DB"),
					CreateThemeItem(ContentTypes.confirmButton, "#CBDAE1"),
					CreateThemeItem(ContentTypes.confirmButtonHovered, "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButtonPressed, "#9CB8C6"),
}
            });
            // Device connection table, identical to the reset password table in every entry,
            // including the alternative confirm triple with #9CB8C6 for the pressed state.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(PLMDeviceConnectionPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText,            "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultColorImage,                 "#FFFFFF"),
					CreateThemeItem(ContentTypes.simpleText,                 "#5186B9"),
					CreateThemeItem(ContentTypes.tipText,                    "#BCBDCB"),
					CreateThemeItem(ContentTypes.blueButtonText,             "#0B1E2A"),
					CreateThemeItem(ContentTypes.simpleTextGrey,             "#BCBDCB"),
					CreateThemeItem(ContentTypes.selectedColorImage,         "#BCBDCB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
					CreateThemeItem(ContentTypes.defaultButton, "#00B3FE"),
					CreateThemeItem(ContentTypes.defaultButtonHovered, "#70CEF6"),
					CreateThemeItem(ContentTypes.defaultButtonPressed, "#0778DB"),
					CreateThemeItem(ContentTypes.confirmButton, "#CBDAE1"),
					CreateThemeItem(ContentTypes.confirmButtonHovered, "#FFFFFF"),
					CreateThemeItem(ContentTypes.confirmButtonPressed, "#9CB8C6"),
}
            });
            // Tutorial popup table. blueButton is #00B3FE here, while the other tables that list
            // blueButton give it #FFFFFF, or #000000 in the settings table.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(TutorialPopupPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem (ContentTypes.headerText, "#00B3FE"),
					CreateThemeItem (ContentTypes.simpleText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueButtonText, "#FFFFFF"),
					CreateThemeItem (ContentTypes.blueButton, "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
}
            });
            
            // Colour picker table, the last one InitPages adds, so it ends the built-in part of
            // the list. It holds headerText plus the standard confirm and deny triples.
            pageColorThemes.Add(new PageColorTheme()
            {
                pageType = typeof(ColorPickerPage),
                itemTypeData = new List<ItemTypeData>()
                {
                    CreateThemeItem(ContentTypes.headerText,                   "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButton,          "#00B3FE"),
					CreateThemeItem(ContentTypes.confirmButtonHovered,   "#70CEF6"),
					CreateThemeItem(ContentTypes.confirmButtonPressed,   "#0778DB"),
					CreateThemeItem(ContentTypes.denyButton,            "#CBDAE1"),
					CreateThemeItem(ContentTypes.denyButtonHovered,     "#FFFFFF"),
					CreateThemeItem(ContentTypes.denyButtonPressed,     "#0778DB"),
}
            });
        }
        /// <summary>
        /// Parses an HTML-style colour string with Unity's ColorUtility. For a six-digit string,
        /// each pair of hex digits becomes one channel divided by 255, and alpha is 1. For example,
        /// "#0778DB" gives r = 7/255 ≈ 0.027, g = 120/255 ≈ 0.471, b = 219/255 ≈ 0.859 and a = 1.
        /// Hex digits are read case-insensitively, so "#0778db" gives the same Color.
        /// </summary>
        Color SetColor(string hex)
        {
            // Needs no initial value: C# requires the called method to assign an out argument
            // before it returns normally, so color holds whatever the parser wrote.
            Color color;
            // The returned bool is discarded, and the method hands back whatever the call wrote to
            // color in either case. Every string written in InitPages has the form '#' followed by
            // six hex digits. Unity also accepts the #RGB, #RGBA and #RRGGBBAA forms.
            ColorUtility.TryParseHtmlString(hex, out color);
            // Color is a struct, so each caller receives its own copy of the parsed value.
            return color;
        }


       
       
        /// <summary>
        /// Builds one table entry from a content type and a hex string, and every CreateThemeItem
        /// line in InitPages goes through here. It makes no check for a type already present on the
        /// page, so repeated types in a block become separate entries side by side.
        /// </summary>
        ItemTypeData CreateThemeItem(ContentTypes type,string hex)
        {
            // Equivalent to the inline ItemTypeData initialisers in the licensing table. Both set
            // contentTypes and color = SetColor(hex), and nothing else.
            return new ItemTypeData() { contentTypes = type, color = SetColor(hex) };
        }
    }
}
