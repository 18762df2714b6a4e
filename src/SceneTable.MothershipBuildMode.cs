/*
 * The build-mode views of the mothership scene: the cube selector with its initial cube, its build
 * confirmation pop-up and its layout, which clones the cube widget template under its panel for
 * each cube of the category picked with the category buttons (a hover slides the shared category
 * indicator to the button, a click plays the panel's animation). The selector starts active so
 * that its Start binds it to its screen controller and hides it. Beside it the build HUD: the grid
 * size, the CPU gauge, the CPU-limit warning and the robot ranking sliders. The confirmation
 * pop-up holds its don't-show-again toggle and its Confirm and Cancel buttons.
 */
using Mothership;
using UnityEngine;

public static partial class SceneTable
{
    static void BuildBuildMode(GameObject root)
    {
        GameObject selectorObject = Child(root, "CubeSelector");
        CubeSelector selector = selectorObject.AddComponent<CubeSelector>();
        selectorObject.AddComponent<InitialSelectedCube>();
        selector.buildConfirmPopup = Child(selectorObject, "BuildConfirmPopup");
        selector.dontShowAgainCheckbox = Child(selector.buildConfirmPopup, "DontShowAgain").AddComponent<UIToggle>();
        SignalButton(selector.buildConfirmPopup, "ConfirmButton", selectorObject.transform, ButtonType.Confirm);
        SignalButton(selector.buildConfirmPopup, "CancelButton", selectorObject.transform, ButtonType.Cancel);

        GameObject layoutObject = Child(selectorObject, "Layout");
        CubeSelectorLayout layout = layoutObject.AddComponent<CubeSelectorLayout>();
        layout.cubeWidgetSize = new Vector2(150f, 150f);
        layout.spacing = 20f;
        layout.spriteScale = Vector3.one;
        layout.slider = Child(layoutObject, "Slider").AddComponent<UISlider>();
        layout.panel = Child(layoutObject, "Panel");
        layout.panel.AddComponent<UIPanel>();
        layout.panel.AddComponent<UISliderPanelMover>();
        layout.cubeWidget = Child(layout.panel, "CubeWidget");
        SelectorCubeButton widget = layout.cubeWidget.AddComponent<SelectorCubeButton>();
        widget.nameLabel = Child(layout.cubeWidget, "Name").AddComponent<UILabel>();
        widget.numberOwnesLabel = Child(layout.cubeWidget, "Count").AddComponent<UILabel>();
        widget.cubeSprite = Child(layout.cubeWidget, "Sprite").AddComponent<UISprite>();
        widget.buttonRoot = layout.cubeWidget;

        GameObject categories = Child(layoutObject, "Categories");
        layout.toggleButtonGroup = categories.AddComponent<UIToggleButtonGroup>();
        GameObject indicator = Child(categories, "CategoryIndicator");
        Clips(layout.panel, StringResolver.ResolveString(85313766));
        foreach (UICubeCategoryButton categoryButton in CategoryButtons(categories, layoutObject.transform))
        {
            CubeSelectorCategoryButton hover = categoryButton.gameObject.AddComponent<CubeSelectorCategoryButton>();
            hover.categoryType = categoryButton.cubeCategory;
            hover.cubeSelectorLayout = layout;
            hover.categoryIndicator = indicator;
            categoryButton.gameObject.AddComponent<CubeTypeSelectorButton>().AnimationContainer = layout.panel;
        }

        GameObject hud = Child(root, "BuildHUD");
        hud.AddComponent<GridSizeData>();
        GameObject gaugeObject = Child(hud, "CPUPowerGauge");
        HUDCPUPowerGauge gauge = gaugeObject.AddComponent<HUDCPUPowerGauge>();
        gauge.cpuPowerLabel = Child(gaugeObject, "Label").AddComponent<UILabel>();
        gauge.cpuPowerSlider = Child(gaugeObject, "Slider").AddComponent<UISlider>();
        gauge.cpuMinSlider = Child(gaugeObject, "MinSlider").AddComponent<UISlider>();
        GameObject exceedObject = Child(hud, "ExceedCPULimit");
        Clips(exceedObject, "CPU Limit Exceeded");
        exceedObject.AddComponent<HUDExceedCPULimit>();
        GameObject rankingObject = Child(hud, "RobotRanking");
        HUDRobotRankingUpdater ranking = rankingObject.AddComponent<HUDRobotRankingUpdater>();
        Clips(rankingObject, ranking.robotRankingChangedAnim, ranking.megaRankingChangedAnim);
        ranking.currentRRSlider = Child(rankingObject, "Slider").AddComponent<UISlider>();
        ranking.megaRRSlider = Child(rankingObject, "MegaSlider").AddComponent<UISlider>();
        Widgets(ranking);
    }

    /* A cube layout's category buttons, one a category, each telling the layout of its click and
       showing its "Selected" mark while chosen. */
    static UICubeCategoryButton[] CategoryButtons(GameObject categories, Transform listenerParent)
    {
        CubeCategory[] kinds = { CubeCategory.Chassis, CubeCategory.Driving, CubeCategory.Special, CubeCategory.Hardware, CubeCategory.Cosmetic };
        UICubeCategoryButton[] buttons = new UICubeCategoryButton[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject button = Child(categories, kinds[i].ToString());
            buttons[i] = button.AddComponent<UICubeCategoryButton>();
            buttons[i].cubeCategory = kinds[i];
            buttons[i].listenerParent = listenerParent;
            button.AddComponent<UIToggleButtonBroadcaster>().toggleObject = Child(button, "Selected");
        }
        return buttons;
    }
}
