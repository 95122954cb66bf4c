/*
 * Builds a fixed light colour palette as a list of page entries, each pairing a page Type with its
 * own list of content-type-to-colour items. The constructor calls InitPages, which appends one
 * PageColorTheme per page type. Every item there comes from CreateThemeItem, which turns a hex
 * string into a UnityEngine.Color through SetColor at construction time, so each new instance
 * parses every string again and holds its own independent list. AddPageData<T> is a second way to
 * append a page, copying entries from a ColorDataComponent instead of hex literals. The only
 * shared state is the pageColorThemes list, whose order is the order of the Add calls.
 */
using System;
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem.Data;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.ColorChangeSystem.ColorThemes
{
    /// <summary>
    /// Implements IColorTheme by filling pageColorThemes with 37 page entries in its constructor.
    /// No other member is public, so after construction that list is all that outside code can see
    /// of the class. Because the property setter is public, outside code may replace the list or
    /// add to it. Nothing here stops the same page type from being registered twice.
    /// </summary>
    public class WhiteColorTheme : IColorTheme
    {
        /// <summary>
        /// Initialised by the property initializer, which runs before the constructor body, so
        /// InitPages can call Add on it at once; without this initializer the first Add would throw
        /// NullReferenceException. The list keeps insertion order: MainMenuPage first and
        /// ColorPickerPage last, with anything added later through AddPageData appended after them.
        /// Each PageColorTheme holds the page Type plus its own item list.
        /// </summary>
        public List<PageColorTheme> pageColorThemes { get; set; } = new();

        /// <summary>
        /// Every instance runs InitPages exactly once, so building the theme costs one hex parse
        /// per CreateThemeItem call, several hundred in all. Two instances never share
        /// PageColorTheme or ItemTypeData objects, so editing a colour in one instance's list
        /// leaves any other instance unchanged.
        /// </summary>
        public WhiteColorTheme ()
        {
            // The palette is complete before any caller can read pageColorThemes, because it is
            // filled here rather than on first use. No method here rebuilds the list later, so an
            // edit to InitPages only shows up in instances created after the change.
            InitPages();
        }

        /// <summary>
        /// Appends one page entry keyed by typeof(T), built from colorDataComponent.pageColorData
        /// instead of from hex literals: each entry's contentType and colorPalette are copied into
        /// a new ItemTypeData. T has no constraint, so any type can serve as the page key. The
        /// method does not check whether a PageColorTheme for T already exists, so calling it with
        /// MainMenuPage after construction would leave two entries for that page.
        /// </summary>
        private void AddPageData<T>(ColorDataComponent colorDataComponent)
        {
            // Starts the entry with an empty itemTypeData list rather than null, so the Add calls
            // in the loop have a target. If pageColorData has no entries, the page is still
            // appended, with zero items.
            var page = new PageColorTheme
                       {
                               pageType      = typeof(T),
                               itemTypeData  = new List<ItemTypeData>(),
                       };
            
            // Copies entries one at a time in the order ForEach visits them, so the resulting item
            // order mirrors pageColorData. Duplicate content types in the source are copied as
            // separate items and not merged.
            colorDataComponent.pageColorData.ForEach(
                x =>
                {
                    // Each source entry yields a fresh ItemTypeData whose contentTypes takes the
                    // entry's contentType and whose color takes its colorPalette. Unlike
                    // CreateThemeItem, this path does no hex parsing and calls no SetColor, so no
                    // parse error is logged for these items.
                    page.itemTypeData.Add(
                        new ItemTypeData
                        {
                                contentTypes = x.contentType,
                                color        = x.colorPalette,
                        }
                    );
                }
            );
            
            // The entry is appended only after every item has been copied. If the loop throws,
            // pageColorThemes is left unchanged. When this runs after construction, the new entry
            // lands behind the 37 entries InitPages created.
            pageColorThemes.Add(page);
        }
    
        /// <summary>
        /// Appends 37 PageColorTheme entries, one for each page type, each with an inline list of
        /// CreateThemeItem calls. The pages are independent: headerText, for example, is #14252C on
        /// MainMenuPage, #031927 on SearchDialogPage and #071B29 on PlayerSelectionPage. A
        /// recurring button set is copied by hand into most pages: confirmButton,
        /// confirmButtonHovered and confirmButtonPressed as #007DBC, #00B3FE and #0778DB, and the
        /// deny trio as #071B29, #808495 and #0778DB. Changing that set means editing each copy.
        /// </summary>
        private void InitPages()
        {
            // First entry of the list. Its items are repeated in the same order and with the same
            // colours for UniversalHeaderPage and SignOutDialogPage, so a change meant for all
            // three must be made three times. It covers the general text colours, the series
            // backgroundElement_1 to backgroundElement_9, the dropdown menu set, belterixLogo and
            // both button sets.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                        pageType = typeof(MainMenuPage),
                        itemTypeData = new List<ItemTypeData>
                                       {
                                               CreateThemeItem(ContentTypes.simpleText, "#878787"),
                                               CreateThemeItem(ContentTypes.headerText, "#14252C"),
                                               CreateThemeItem(ContentTypes.performanceAnalysisTopPart, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.performanceAnalysisBottomPart, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.bottomBlueBackground, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
                                               CreateThemeItem(ContentTypes.circleButton, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.deviceIcon, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.couchIcon, "#00B3FE"),
                                               CreateThemeItem(ContentTypes.whiteLogos, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.backgroundSky, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.backgroundElements, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                               CreateThemeItem(ContentTypes.backgroundElement_1, "#979798"),
                                               CreateThemeItem(ContentTypes.backgroundElement_2, "#A1A2A5"),
                                               CreateThemeItem(ContentTypes.backgroundElement_3, "#ADADAD"),
                                               CreateThemeItem(ContentTypes.backgroundElement_4, "#C6C6CC"),
                                               CreateThemeItem(ContentTypes.backgroundElement_5, "#B8B8B9"),
                                               CreateThemeItem(ContentTypes.backgroundElement_6, "#C9CCCF"),
                                               CreateThemeItem(ContentTypes.backgroundElement_7, "#D9DFE2"),
                                               CreateThemeItem(ContentTypes.backgroundElement_8, "#D9DFE2"),
                                               CreateThemeItem(ContentTypes.backgroundElement_9, "#FFFFFF"),
                                               //DropdownMenu
                                               CreateThemeItem(ContentTypes.dropdownMenuBackground, "#172630"),
                                               CreateThemeItem(ContentTypes.dropdownMenuSeparator, "#DDDDDD"),
                                               CreateThemeItem(ContentTypes.dropdownMenuText, "#FFFFFF"),
                                               CreateThemeItem(ContentTypes.belterixLogo, "#14252C"),
                                               //   Buttons
                                               CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
                                               CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
                                               CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                               CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                               CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                               CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                       }
                    }
            );
            // UniversalHeaderPage gets its own copy of the MainMenuPage list rather than a shared
            // reference. Each CreateThemeItem call makes a new ItemTypeData, so changing an item
            // of one page's list at run time never changes the other's.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(UniversalHeaderPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.simpleText, "#878787"),
                                                   CreateThemeItem(ContentTypes.headerText, "#14252C"),
                                                   CreateThemeItem(ContentTypes.performanceAnalysisTopPart, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.performanceAnalysisBottomPart, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.bottomBlueBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
                                                   CreateThemeItem(ContentTypes.circleButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.deviceIcon, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.couchIcon, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.whiteLogos, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundSky, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundElements, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_1, "#979798"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_2, "#A1A2A5"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_3, "#ADADAD"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_4, "#C6C6CC"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_5, "#B8B8B9"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_6, "#C9CCCF"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_7, "#D9DFE2"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_8, "#D9DFE2"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_9, "#FFFFFF"),
                                                   //DropdownMenu
                                                   CreateThemeItem(ContentTypes.dropdownMenuBackground, "#172630"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuSeparator, "#DDDDDD"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#14252C"),
                                                   //   Buttons
                                                   CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // SignOutDialogPage is a third identical copy of the MainMenuPage list. Because the
            // three lists are separate objects, making this dialog differ from the menu only needs
            // edits inside this block.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SignOutDialogPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.simpleText, "#878787"),
                                                   CreateThemeItem(ContentTypes.headerText, "#14252C"),
                                                   CreateThemeItem(ContentTypes.performanceAnalysisTopPart, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.performanceAnalysisBottomPart, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.bottomBlueBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
                                                   CreateThemeItem(ContentTypes.circleButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.deviceIcon, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.couchIcon, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.whiteLogos, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundSky, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundElements, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_1, "#979798"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_2, "#A1A2A5"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_3, "#ADADAD"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_4, "#C6C6CC"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_5, "#B8B8B9"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_6, "#C9CCCF"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_7, "#D9DFE2"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_8, "#D9DFE2"),
                                                   CreateThemeItem(ContentTypes.backgroundElement_9, "#FFFFFF"),
                                                   //DropdownMenu
                                                   CreateThemeItem(ContentTypes.dropdownMenuBackground, "#172630"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuSeparator, "#DDDDDD"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#14252C"),
                                                   //   Buttons
                                                   CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Seven content items plus the six-item button set. headerText and settingsIcons are
            // #031927 here, not the #14252C and #000000 of MainMenuPage, because colours are set
            // per page and nothing is inherited between entries. Content types used on
            // MainMenuPage but left out here, such as simpleText, have no item in this page's
            // list.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SearchDialogPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#031927"),
		                                           //   Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
		                                           
                                           }
                    }
            );
            // Registers no button set. Header, body text, selected text and both icon kinds all
            // share #071B29, while selectedObject #00A3E5 and innerBorder #5BADD8 differ from
            // them. tableRowLight, tableRowDark and tableRowHighlighted are #FFFFFF, #FBFCFC and
            // #E9EEF5 here. The same three content types get #FFFFFF, #CBD9EB and #9FAABC on
            // DefaultLayoutPage.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(PlayerSelectionPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.selectedColorText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#071B29"),
                                                   CreateThemeItem(ContentTypes.selectedObject, "#00A3E5"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.inputBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.innerBorder, "#5BADD8"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#D9DFEA"),
                                                   CreateThemeItem(ContentTypes.sliderBg, "#B7B9C3"),
                                                   CreateThemeItem(ContentTypes.sliderBgBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.tableRowLight, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.tableRowDark, "#FBFCFC"),
                                                   CreateThemeItem(ContentTypes.tableRowHighlighted, "#E9EEF5"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuBackground, "#172630"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuSeparator, "#DDDDDD"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuText, "#FFFFFF"),
                                           }
                    }
            );
            // Matches SubscriptionOptionsPage and PLMSubscriptionUploadLimitPage item for item:
            // headerText, blueButtonText, blueText, frontBackground, blueButton, loadingLine
            // #00B3FE, settingsIcons and the usual confirm and deny values. Only this copy has a
            // Buttons heading, which does not change the items.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(ExitApplicationPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.loadingLine, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
		                                           //   Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
		                                           
                                           }
                    }
            );
            // Some content types appear twice in this list: tabsText, backgroundDark, belterixLogo
            // and frontBackground. Both items are kept, with different colours. Which one a page
            // shows depends on how the list is searched.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(MainSettingsPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.tabsText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.headerTextGrey, "#000000"),
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#000000"),
                                                   CreateThemeItem(ContentTypes.tipText, "#000000"),
                                                   CreateThemeItem(ContentTypes.headerBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#F5F7F9"),
                                                   CreateThemeItem(ContentTypes.tabsBackgroundSelected, "#000000"),
                                                   CreateThemeItem(ContentTypes.tipBackground, "#000000"),
                                                   CreateThemeItem(ContentTypes.circleButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.tabsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#000000"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundActive, "#000000"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundUnactive, "#000000"),
                                                   CreateThemeItem(ContentTypes.knob, "#000000"),
                                                   CreateThemeItem(ContentTypes.infoButton, "#000000"),
                                                   CreateThemeItem(ContentTypes.separators, "#000000"),
                                                   CreateThemeItem(ContentTypes.langTabHeaderText, "#6F6F6F"),
                                                   CreateThemeItem(ContentTypes.langTabText, "#031927"),
                                                   CreateThemeItem(ContentTypes.circleLangText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.langPanel, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.langCircle, "#031927"),
                                                   CreateThemeItem(ContentTypes.tabOutline, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.unitGreyHeaderText, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.unitGreyText, "#031927"),
                                                   CreateThemeItem(ContentTypes.unitTabGreyText, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.unitTabBlackText, "#55646E"),
                                                   CreateThemeItem(ContentTypes.unitPanel, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.radioButtonBackground, "#031927"),
                                                   CreateThemeItem(ContentTypes.radioButtonSelected, "#031927"),
                                                   CreateThemeItem(ContentTypes.tabCornerUnits, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#031927"),
                                                   CreateThemeItem(ContentTypes.inputFieldText, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.tagText, "#000000"),
                                                   CreateThemeItem(ContentTypes.tabsText, "#031927"),
                                                   CreateThemeItem(ContentTypes.tabsTextsWhite, "#000000"),
                                                   CreateThemeItem(ContentTypes.inputBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.closeButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.editButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.simpleTextGreyPlaceholder, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#000000"),
                                                   CreateThemeItem(ContentTypes.searchForDeviceBackground, "#000000"),
                                                   CreateThemeItem(ContentTypes.deviceQuestionMark, "#000000"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#000000"),
                                                   CreateThemeItem(ContentTypes.dashes, "#000000"),
                                                   CreateThemeItem(ContentTypes.tab, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.settingsPencil, "#3D5E72"), 
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#14252C"), 
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#D9DFEA"), 
                                                   CreateThemeItem(ContentTypes.settingsButtonsTextColor, "#071B29"), 
                                                   CreateThemeItem(ContentTypes.settingsTextColor, "#FFFFFF"), 
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#071B29"), 
                                                   CreateThemeItem(ContentTypes.frontBackground, "#6F7686"), 
                                                   CreateThemeItem(ContentTypes.tagPanel, "#4E5267"), 
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#000000"),
                                                   //   Buttons
                                                   CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Nine items and no button set. parameterPanelBackground (#FFFFFF) and
            // parameterPanelBackgroundSelected (#000000) form an unselected/selected pair.
            // regularTextSelected is a separate item from simpleText although both are #000000
            // here, so either can be changed without affecting the other.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(AvgParameterSelectionPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#000000"),
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.regularTextSelected, "#000000"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.parameterPanelBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.parameterPanelBackgroundSelected, "#000000"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#031927"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#031927"),
                                           }
                    }
            );
            // The longest list, split by its inline headings into flight, club, shot data, table
            // and other groups. Two content types repeat. reportIcon appears twice with the same
            // #031927, so either match gives the same colour. belterixLogo appears first as
            // #FFFFFF and later as #14252C, so the colour seen depends on which item a search
            // reaches. Only the deny trio sits under the first Buttons heading; the confirm trio
            // comes at the very end.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(DefaultLayoutPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.playerNameText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.dateTextGrey, "#CBDAE1"),
                                                   CreateThemeItem(ContentTypes.avgText, "#CBDAE1"),
                                                   CreateThemeItem(ContentTypes.shotNodeText, "#031023"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#ECECEC"),
                                                   CreateThemeItem(ContentTypes.backgroundWhite, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.circleButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.newShotGroupIcons, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerBackground, "#EAEAEA"),
                                                   CreateThemeItem(ContentTypes.deviceIcon, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.reportIcon, "#031927"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#031927"),
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.unitGreyText, "#21475E"),
                                                   CreateThemeItem(ContentTypes.closeButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.selectedObject, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.gridIcons, "#000000"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundActive, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundUnactive, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.knob, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.separators, "#DBDEE0"),
                                                   CreateThemeItem(ContentTypes.radioButtonSelected, "#031927"),
                                                   CreateThemeItem(ContentTypes.radioButtonBackground, "#031927"),
                                                   CreateThemeItem(ContentTypes.scrollBarColor, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.newShotPanelText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.shotgroupTabBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextHeader, "#031927"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextValue, "#031927"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextGrey, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.shotGroupText, "#031023"),
                                                   // Buttons
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                                   // FlightView
                                                   CreateThemeItem(ContentTypes.flightViewBackground, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.flightViewGridBackground, "#FFFFFF"),
                                                   // ClubView
                                                   CreateThemeItem(ContentTypes.clubViewBackground, "#FFFF00"),
                                                   // ShotDataPanel (ShotViewLeft/RightPanel)
                                                   CreateThemeItem(ContentTypes.shotDataPanelBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundShotTreeGroupElement, "#E9EEF5"),
                                                   CreateThemeItem(ContentTypes.backgroundShotTreeGroupElementCollapsed, "#31A8DC"),
                                                   CreateThemeItem(ContentTypes.backgroundShotTreeShotElement, "#D6DCE3"),
                                                   CreateThemeItem(ContentTypes.backgroundShotTreeShotElementCollapsed, "#319FCF"),
                                                   CreateThemeItem(ContentTypes.disabledText, "#031927"),
                                                   CreateThemeItem(ContentTypes.minusButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.plusButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.parameterPanelBackgroundSelected, "#031927"),
                                                   //Club View
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#031927"),
                                                   CreateThemeItem(ContentTypes.clubViewLines, "#031927"),
                                                   CreateThemeItem(ContentTypes.clubViewBlueLines, "#031927"),
                                                   CreateThemeItem(ContentTypes.arrows, "#031927"),
                                                   CreateThemeItem(ContentTypes.ballOutline, "#031927"),
                                                   CreateThemeItem(ContentTypes.tab, "#031927"),
                                                   CreateThemeItem(ContentTypes.selectedTab, "#031927"),
                                                   CreateThemeItem(ContentTypes.clubViewSpinArrow, "#031927"),
                                                   // FlightView
                                                   CreateThemeItem(ContentTypes.flightViewLines, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.flightViewGridLabelColor, "#071B29"),
                                                   CreateThemeItem(ContentTypes.flightViewBallLanding, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.flightViewGrassBack, "#afb0bf"),
                                                   CreateThemeItem(ContentTypes.flightViewGrassFront, "#5a627b"),
                                                   // Ball Status Page (Header)
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#031927"),
                                                   CreateThemeItem(ContentTypes.reportIcon, "#031927"),
                                                   // MetricButton
                                                   CreateThemeItem(ContentTypes.dataPanelBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#031927"),
                                                   // MetricData
                                                   CreateThemeItem(ContentTypes.bottomDataTileGreyText, "#031927"),
                                                   // ClubView
                                                   CreateThemeItem(ContentTypes.clubViewBackgroundImage, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.clubViewTextLight, "#031927"),
                                                   CreateThemeItem(ContentTypes.clubViewTextDark, "#031927"),
                                                   // DropdownMenu
                                                   CreateThemeItem(ContentTypes.dropdownMenuBackground, "#172630"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuSeparator, "#DDDDDD"),
                                                   CreateThemeItem(ContentTypes.dropdownMenuText, "#FFFFFF"),
                                                   // Table
                                                   CreateThemeItem(ContentTypes.tableText, "#031927"),
                                                   CreateThemeItem(ContentTypes.tableBackground, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.lightLines, "#031927"),
                                                   CreateThemeItem(ContentTypes.darkLines, "#031927"),
                                                   CreateThemeItem(ContentTypes.eyeIcon, "#031927"),
                                                   CreateThemeItem(ContentTypes.checkbox, "#031927"),
                                                   CreateThemeItem(ContentTypes.checkboxArrow, "#031927"),
                                                   CreateThemeItem(ContentTypes.tableHeaderText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.tableHeaderUnitText, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.tableBodyText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.tableBodyText2, "#031927"),
                                                   CreateThemeItem(ContentTypes.tableHeaderImage, "#010D14"),
                                                   CreateThemeItem(ContentTypes.tableBodyImage, "#0B1E2B"),
                                                   CreateThemeItem(ContentTypes.tableSeparatorImage, "#E9E9E9"),
                                                   CreateThemeItem(ContentTypes.tableRowDark, "#CBD9EB"),
                                                   CreateThemeItem(ContentTypes.tableRowLight, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.tableRowHighlighted, "#9FAABC"),
                                                   CreateThemeItem(ContentTypes.tableIcon, "#3C5E72"),
                                                   CreateThemeItem(ContentTypes.tableIconUnactive, "#27516C"),
                                                   CreateThemeItem(ContentTypes.tableCheckboxBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.tableCheckboxSelected, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#14252C"),
                                                   CreateThemeItem(ContentTypes.activeEyeSelected, "#031023"),
                                                   CreateThemeItem(ContentTypes.activeEyeUnselected, "#031023"),
                                                   CreateThemeItem(ContentTypes.unactiveEyeSelected, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.unactiveEyeUnselected, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.bottomNextBackButton, "#031927"),
		                                           CreateThemeItem(ContentTypes.bottomButtonsTexts, "#031927"),
		                                           // Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                           } 
                    }
            );
            // Differs from CreateFsxLivePlayerPage only by the extra frontBackground (#FFFFFF)
            // item. Every other item, including the deny trio, matches in order and colour.
            // inputBackground is #071B29 here, the value also used for the text items, whereas
            // PlayerSelectionPage gives inputBackground #FFFFFF.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(CreateEditPlayer),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#071B29"),
                                                   CreateThemeItem(ContentTypes.inputBackground, "#071B29"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Nine items. Both button trios come first, before blueButtonText, simpleText and
            // defaultColorImage, the reverse of the order most pages use. The button values are
            // the common confirm and deny colours.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(EulaPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                           }
                    }
            );
            // bottomNextBackButton and bottomButtonsTexts are #031927, as at the end of
            // DefaultLayoutPage. disabledText is #3D5E72 here, not the #031927 set there. No
            // button set is registered. The trailing comma after the list initializer is legal C#
            // and adds no item.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(ReportsPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.bottomNextBackButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.bottomButtonsTexts, "#031927"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#000000"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.arrows, "#000000"),
                                                   CreateThemeItem(ContentTypes.disabledText, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.reportIcon, "#031927"),
                                                   CreateThemeItem(ContentTypes.belterixLogo, "#14252C"),
                                           },
                    }
            );
            // Matches SendSessionToFSXLive item for item: white frontBackground, #031927 header,
            // #56CBFF blueText, blueButton and blueButtonText, then the common confirm and deny
            // colours.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(EndSessionDialog),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
		                                           // Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
		                                           
                                           }
                    }
            );
            // Only two items, both #FFFFFF, so any other content type, headerText for instance,
            // has no item for this page. The explicit () after PageColorTheme and List builds the
            // same objects as the brace-only form used elsewhere.
            pageColorThemes.Add(
                    new PageColorTheme()
                    {
                            pageType = typeof(BallStatusPage),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.simpleText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                           }
                    }
            );
            // currentGroupBg and currentGroupBorder are each listed twice with matching colours
            // (#FFFFFF and #5F8AA4), so whichever copy a search finds gives the same result.
            // Changing only one copy would make the pair disagree. Gradient pairs such as
            // sliderGradientBg1/2, selectedClubGradientBg1/2 and outerGradientBorder1/2 are
            // separate items. The unselected club pair is written with 2 before 1.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(NewShotGroupPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.currentGroupBg, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.currentGroupBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#071B29"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#172630"),
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.selectedColorText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueText, "#66BCE6"),
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.tagText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.sliderBg, "#B7B9C3"),
                                                   CreateThemeItem(ContentTypes.sliderBgBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.sliderGradientBg1, "#A8ABB8"),
                                                   CreateThemeItem(ContentTypes.sliderGradientBg2, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.currentGroupBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.currentGroupBg, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.highlightedGradientBg1, "#8B99A8"),
                                                   CreateThemeItem(ContentTypes.highlightedGradientBg2, "#CBDAE1"),
                                                   CreateThemeItem(ContentTypes.unselectedClubGradientBg2, "#30333F"),
                                                   CreateThemeItem(ContentTypes.unselectedClubGradientBg1, "#5A5F75"),
                                                   CreateThemeItem(ContentTypes.selectedClubGradientBg1, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.selectedClubGradientBg2, "#B6BEC2"),
                                                   CreateThemeItem(ContentTypes.unselectedClubText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.selectedClubText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#6F7686"),
                                                   CreateThemeItem(ContentTypes.inputBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#D9DFEA"),
                                                   CreateThemeItem(ContentTypes.tagPanel, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.analysisTagsUnselected, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.analysisTagsSelected, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.outerGradientBorder1, "#9AE0FF"),
                                                   CreateThemeItem(ContentTypes.outerGradientBorder2, "#2B5977"),
                                                   CreateThemeItem(ContentTypes.innerBorder, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.unselectedBallGradientBg1, "#5A5F75"),
                                                   CreateThemeItem(ContentTypes.unselectedBallGradientBg2, "#30333F"),
                                                   CreateThemeItem(ContentTypes.selectedBallGradientBg1, "#808597"),
                                                   CreateThemeItem(ContentTypes.selectedBallGradientBg2, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.ballIcons, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.ballIconsActive, "#071B29"),
                                                   CreateThemeItem(ContentTypes.shotNodeToggle, "#E9EEF5"),
		                                           // Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
		                                           
                                           }
                    }
            );
            // Follows NewShotGroupPage in the same order with the same values, including the
            // doubled currentGroupBg and currentGroupBorder. It adds highlightColorImage (#000000)
            // and the three dropdown menu items, and it has no shotNodeToggle. To keep the two
            // pages alike, edit both.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(AnalysisConfigurationPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.currentGroupBg, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.currentGroupBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#071B29"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#172630"),
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.selectedColorText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueText, "#66BCE6"),
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.tagText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.sliderBg, "#B7B9C3"),
                                                   CreateThemeItem(ContentTypes.sliderBgBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.sliderGradientBg1, "#A8ABB8"),
                                                   CreateThemeItem(ContentTypes.sliderGradientBg2, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.currentGroupBorder, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.currentGroupBg, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.highlightedGradientBg1, "#8B99A8"),
                                                   CreateThemeItem(ContentTypes.highlightedGradientBg2, "#CBDAE1"),
                                                   CreateThemeItem(ContentTypes.unselectedClubGradientBg2, "#30333F"),
                                                   CreateThemeItem(ContentTypes.unselectedClubGradientBg1, "#5A5F75"),
                                                   CreateThemeItem(ContentTypes.selectedClubGradientBg1, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.selectedClubGradientBg2, "#B6BEC2"),
                                                   CreateThemeItem(ContentTypes.unselectedClubText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.selectedClubText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#6F7686"),
                                                   CreateThemeItem(ContentTypes.inputBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#D9DFEA"),
                                                   CreateThemeItem(ContentTypes.tagPanel, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.analysisTagsUnselected, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.analysisTagsSelected, "#5F8AA4"),
                                                   CreateThemeItem(ContentTypes.highlightColorImage, "#000000"),
                                                   CreateThemeItem(ContentTypes.outerGradientBorder1, "#9AE0FF"),
                                                   CreateThemeItem(ContentTypes.outerGradientBorder2, "#2B5977"),
                                                   CreateThemeItem(ContentTypes.innerBorder, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.unselectedBallGradientBg1, "#5A5F75"),
                                                   CreateThemeItem(ContentTypes.unselectedBallGradientBg2, "#30333F"),
                                                   CreateThemeItem(ContentTypes.selectedBallGradientBg1, "#808597"),
                                                   CreateThemeItem(ContentTypes.selectedBallGradientBg2, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.ballIcons, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.ballIconsActive, "#071B29"),
		                                           CreateThemeItem(ContentTypes.dropdownMenuBackground, "#172630"),
		                                           CreateThemeItem(ContentTypes.dropdownMenuSeparator, "#DDDDDD"),
		                                           CreateThemeItem(ContentTypes.dropdownMenuText, "#FFFFFF"),
		                                           //   Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Built much like SecondScreenOptionsPage but differs in headerText and simpleText
            // (#031927 against #071B29), knob (#FFFFFF against #071B29) and defaultColorImage
            // (#F1FBFF against #071B29). It adds dataPanelBackground and the two shotDataPanelText
            // items, and it registers no button set.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(DataTileOptionsPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.backgroundWhite, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#F4F4F4"),
                                                   CreateThemeItem(ContentTypes.closeButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#031927"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundActive, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundUnactive, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.knob, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.scrollBarColor, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.selectedObject, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.plusButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.minusButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.separators, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#F1FBFF"),
                                                   CreateThemeItem(ContentTypes.selectedColorImage,"#DBE9EE"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon,"#031927"),
                                                   CreateThemeItem(ContentTypes.dataPanelBackground,"#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextValue, "#031927"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextGrey, "#CDCDCD"),
                                           }
                    }
            );
            // Five items: headerText, rotatingIcon, settingsIcons and closeButtonIcon are #000000
            // over a #FFFFFF frontBackground. SessionRecoveryProgressPage reuses three of these
            // content types with the same values.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(LoadingPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#000000"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#000000"),
                                           }
                    }
            );
            // Its first fourteen items match LoginCreatePlayerPage exactly. The deny trio is
            // registered twice with the same values, once near the top and again after the confirm
            // trio at the end, so either match gives the same colour. It also carries the
            // exitButton trio, which elsewhere appears only on SecondScreenOptionsPage.
            pageColorThemes.Add(
                    new PageColorTheme()
                    {
                            pageType = typeof(LicensingPage),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.playerNameText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.textButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.textButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.textButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.defaultButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.defaultButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.defaultButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.infoButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.defaultColorText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueText, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#183B54"),
                                                   CreateThemeItem(ContentTypes.bottomButtonsTexts, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.exitButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.exitButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.exitButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Only a white frontBackground, a #000000 headerText and the two button trios, with
            // the common confirm and deny values.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SessionRecoveryPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerText, "#000000"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Three items and no buttons. frontBackground, headerText and rotatingIcon use the
            // same values as on LoadingPage.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SessionRecoveryProgressPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerText, "#000000"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
                                           }
                    }
            );
            // Registers the confirm trio but not the deny trio, so denyButton has no item for this
            // page.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(PLMConnectionInfoPopup),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.rotatingIcon, "#000000"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Uses the fully qualified type name although Zenlanix.UiManagment.Pages is imported;
            // typeof gives the same Type either way. Its deny trio (#aecde1, #e6e6ed, #0778db)
            // differs from the common #071B29 / #808495 set and is written in lowercase hex.
            // shotDataPanelTextGrey is #878787 here but #CDCDCD on DefaultLayoutPage and
            // DataTileOptionsPage.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(Zenlanix.UiManagment.Pages.AdditionalInformationDisplay2),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.dataPanelBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.bottomDataTileGreyText, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextValue, "#031927"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextHeader, "#031927"),
                                                   CreateThemeItem( ContentTypes.shotDataPanelBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.shotgroupTabBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.shotDataPanelTextGrey, "#878787"),
                                                   CreateThemeItem(ContentTypes.unitGreyText, "#21475E"),
                                                   CreateThemeItem(ContentTypes.clubTabBallText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.clubViewBackgroundImage, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.clubViewTextLight, "#3D5E72"),
                                                   CreateThemeItem(ContentTypes.clubViewTextDark, "#031927"),
		                                           //   Buttons
		                                           CreateThemeItem(ContentTypes.denyButton, "#aecde1"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#e6e6ed"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778db"),
                                           }
                    }
            );
            // The deny trio here is #ffffff, #e6e6ed and #0778db. A separate exitButton trio takes
            // the #071B29, #808495 and #0778DB values that denyButton has on most other pages.
            // radioButtonBackground and radioButtonSelected are both #031927.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SecondScreenOptionsPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.backgroundWhite, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.backgroundDark, "#F4F4F4"),
                                                   CreateThemeItem(ContentTypes.closeButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundActive, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.toggleBackgroundUnactive, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.knob, "#071B29"),
                                                   CreateThemeItem(ContentTypes.scrollBarColor, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.selectedObject, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.plusButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.minusButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.separators, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                                   CreateThemeItem(ContentTypes.selectedColorImage,"#DBE9EE"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon,"#031927"),
                                                   CreateThemeItem(ContentTypes.radioButtonBackground, "#031927"),
                                                   CreateThemeItem(ContentTypes.radioButtonSelected, "#031927"),
		                                           //   Buttons
		                                           CreateThemeItem(ContentTypes.denyButton, "#ffffff"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#e6e6ed"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778db"),
		                                           CreateThemeItem(ContentTypes.exitButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.exitButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.exitButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Fourteen items, with the defaultButton and textButton state trios beside the deny
            // trio. These same fourteen items open the LicensingPage list, so a colour meant for
            // both pages must be changed in both places.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(LoginCreatePlayerPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.playerNameText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.textButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.textButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.textButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.defaultButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.defaultButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.defaultButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Same items and colours as CreateEditPlayer without frontBackground, so this page has
            // no front background item.
            pageColorThemes.Add(
                    new PageColorTheme()
                    {
                            pageType = typeof(CreateFsxLivePlayerPage),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonsIcons, "#071B29"),
                                                   CreateThemeItem(ContentTypes.inputBackground, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // headerText, defaultColorImage and simpleText are all #071B29 and blueButtonText is
            // #FFFFFF. Both button trios follow with the common values.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(InformationPopup),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Three items. This page registers closeButton, while LoadingPage registers
            // closeButtonIcon; they are separate content types, so one does not stand in for the
            // other.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(CanvasLoadingPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#000000"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.closeButton, "#000000"),
                                           }
                    }
            );
            // Repeats the EndSessionDialog list item for item. The () constructor form makes no
            // difference to the objects built.
            pageColorThemes.Add(
                    new PageColorTheme()
                    {
                            pageType = typeof(SendSessionToFSXLive),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
		                                           // Buttons
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Shares its first ten content types, in the same order, with
            // SessionRemoveLibraryPage. It differs in headerText (#323232 against #878787),
            // backBackground (#4E5267 against #FFFFFF) and frontBackground (#D9DFEA against
            // #F2F5F8). Only this page of the two has the deny trio.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SessionBrowserPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#323232"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#031927"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#4E5267"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#D9DFEA"),
                                                   CreateThemeItem(ContentTypes.circleButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.tabsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.checkbox, "#000000"),
                                                   CreateThemeItem(ContentTypes.simpleTextGreyPlaceholder, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.inputFieldText, "#000000"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Same list as ExitApplicationPage and PLMSubscriptionUploadLimitPage, including the
            // #00B3FE loadingLine. The three lists are separate objects, so one can be changed
            // without touching the others.
            pageColorThemes.Add(
                    new PageColorTheme()
                    {
                            pageType = typeof(SubscriptionOptionsPage),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.loadingLine, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Third identical copy of the ExitApplicationPage list, values and order included.
            pageColorThemes.Add(
                    new PageColorTheme()
                    {
                            pageType = typeof(PLMSubscriptionUploadLimitPage),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#031927"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueText, "#56CBFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.loadingLine, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.settingsIcons, "#000000"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Ten items and no button trios. SessionBrowserPage has the same content types with
            // three different header and background colours.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(SessionRemoveLibraryPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#878787"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#031927"),
                                                   CreateThemeItem(ContentTypes.backBackground, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.frontBackground, "#F2F5F8"),
                                                   CreateThemeItem(ContentTypes.circleButton, "#031927"),
                                                   CreateThemeItem(ContentTypes.closeButtonIcon, "#000000"),
                                                   CreateThemeItem(ContentTypes.tabsIcons, "#031927"),
                                                   CreateThemeItem(ContentTypes.checkbox, "#000000"),
                                                   CreateThemeItem(ContentTypes.simpleTextGreyPlaceholder, "#CDCDCD"),
                                                   CreateThemeItem(ContentTypes.inputFieldText, "#000000"),
                                           }
                    }
            );
            // confirmButton here is #FFFFFF, with #CBDAE1 hovered and #9CB8C6 pressed.
            // defaultButton takes the #007DBC / #00B3FE / #0778DB trio that confirmButton has on
            // most pages, and PLMDeviceConnectionPage makes the same swap. blueButton is #0778DB
            // here, not the #FFFFFF found on many dialogs.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(ResetPasswordPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.tipText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#071B29"),
                                                   CreateThemeItem(ContentTypes.selectedColorImage, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.defaultButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.defaultButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.defaultButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.blueButton, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#FFFFFF"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#CBDAE1"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#9CB8C6"),
                                           }
                    }
            );
            
            // Same content types in the same order as ResetPasswordPage. Only headerText (#00B3FE
            // instead of #071B29) and simpleTextGrey (#5186B9 instead of #071B29) differ.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(PLMDeviceConnectionPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.defaultColorImage, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.tipText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.simpleTextGrey, "#5186B9"),
                                                   CreateThemeItem(ContentTypes.selectedColorImage, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.defaultButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.defaultButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.defaultButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.blueButton, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#FFFFFF"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#CBDAE1"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#9CB8C6"),
                                           }
                    }
            );
            // blueButton is #071B29 with #FFFFFF blueButtonText, unlike the #FFFFFF blueButton on
            // most dialogs. The common confirm and deny trios follow.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(TutorialPopupPage),
                            itemTypeData = new List<ItemTypeData>
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.simpleText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.blueButtonText, "#FFFFFF"),
                                                   CreateThemeItem(ContentTypes.blueButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
		                                           CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
		                                           CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
		                                           CreateThemeItem(ContentTypes.denyButton, "#071B29"),
		                                           CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
		                                           CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
            // Last entry of the list: headerText plus the common confirm and deny trios. Any other
            // content type has no colour for this page in this theme.
            pageColorThemes.Add(
                    new PageColorTheme
                    {
                            pageType = typeof(ColorPickerPage),
                            itemTypeData = new List<ItemTypeData>()
                                           {
                                                   CreateThemeItem(ContentTypes.headerText, "#071B29"),
                                                   CreateThemeItem(ContentTypes.confirmButton, "#007DBC"),
                                                   CreateThemeItem(ContentTypes.confirmButtonHovered, "#00B3FE"),
                                                   CreateThemeItem(ContentTypes.confirmButtonPressed, "#0778DB"),
                                                   CreateThemeItem(ContentTypes.denyButton, "#071B29"),
                                                   CreateThemeItem(ContentTypes.denyButtonHovered, "#808495"),
                                                   CreateThemeItem(ContentTypes.denyButtonPressed, "#0778DB"),
                                           }
                    }
            );
        }

        /// <summary>
        /// Turns a hex colour string into a UnityEngine.Color for CreateThemeItem. It stores
        /// nothing; the caller uses the returned value. Every hex literal in InitPages passes
        /// through here, so the parse fallback below applies to all of them alike.
        /// </summary>
        private Color SetColor(string hex)
        {
            // Only the parse call sits inside the try, so an exception thrown there is handled
            // here and does not abort InitPages or the constructor halfway through the list.
            try
            {
                // Takes the #RRGGBB form used throughout InitPages and scales each two-digit pair
                // to 0..1. For "#FFFFFF" each pair is 255, and 255 / 255 = 1, giving Color(1, 1,
                // 1, 1); six digits carry no alpha, so alpha is 1.
                ColorUtility.TryParseHtmlString(hex, out var color);
                // Returns the out value directly. Color is a struct, so each ItemTypeData receives
                // its own copy.
                return color;
            }
            catch (Exception)
            {
                // Logger is Zenlanix.Tools.Logger through the alias at the top of the file.
                // Without that alias the name would be ambiguous with UnityEngine.Logger, since
                // both namespaces are imported. The message includes the failing string, and the
                // ColorChange prefix tags it.
                Logger.LogError($"Can't parse color {hex}", Logger.LogPrefixEnum.ColorChange);
                // Falls back to Color.black, which is (0, 0, 0, 1), so the item still gets an
                // opaque colour and InitPages continues with the next item.
                return Color.black;
            }
        }

        /// <summary>
        /// Pairs one content type with its parsed colour, and every item InitPages builds goes
        /// through here. Nothing is cached: "#FFFFFF", which occurs many times, is parsed again on
        /// each call, and two items with equal strings hold equal but separate Color values.
        /// </summary>
        private ItemTypeData CreateThemeItem(ContentTypes type, string hex)
        {
            // The object initializer sets contentTypes and color in one expression. SetColor runs
            // before the new item is returned, so the caller never receives an ItemTypeData whose
            // color has not been set.
            return new ItemTypeData { contentTypes = type, color = SetColor(hex) };
        }
    }
}
