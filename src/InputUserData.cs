/*
 * The input manager's user data as the game ships it (data/input/UserData in Resources): the
 * action categories, map categories and layouts, the actions the code reads by name, and the
 * players with their default controller maps, written as Rewired writes maps to the save file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Rewired;
using Rewired.Data;
using UnityEngine;

internal static class InputUserData
{
    public static void Load(UserData userData)
    {
        XElement root = XElement.Parse(Resources.Load<TextAsset>("data/input/UserData").text);
        foreach (XElement element in root.Elements("ActionCategory"))
        {
            userData.actionCategories.Add(new InputCategory { id = (int)element.Attribute("id"), name = (string)element.Attribute("name"), descriptiveName = (string)element.Attribute("descriptiveName"), userAssignable = (bool)element.Attribute("userAssignable") });
        }
        foreach (XElement element in root.Elements("MapCategory"))
        {
            userData.mapCategories.Add(new InputMapCategory { id = (int)element.Attribute("id"), name = (string)element.Attribute("name"), descriptiveName = (string)element.Attribute("descriptiveName"), userAssignable = (bool)element.Attribute("userAssignable") });
        }
        foreach (XElement element in root.Elements("Layout"))
        {
            InputLayout layout = new InputLayout { id = (int)element.Attribute("id"), name = (string)element.Attribute("name") };
            switch (ControllerTypeOf(element))
            {
                case ControllerType.Mouse:
                    userData.mouseLayouts.Add(layout);
                    break;
                case ControllerType.Joystick:
                    userData.joystickLayouts.Add(layout);
                    break;
                default:
                    userData.keyboardLayouts.Add(layout);
                    break;
            }
        }
        foreach (XElement element in root.Elements("Action"))
        {
            userData.actions.Add(new InputAction
            {
                id = (int)element.Attribute("id"),
                name = (string)element.Attribute("name"),
                type = (InputActionType)Enum.Parse(typeof(InputActionType), (string)element.Attribute("type")),
                categoryId = (int)element.Attribute("categoryId"),
                userAssignable = (bool)element.Attribute("userAssignable"),
                descriptiveName = (string)element.Attribute("descriptiveName"),
                positiveDescriptiveName = (string)element.Attribute("positiveDescriptiveName") ?? string.Empty,
                negativeDescriptiveName = (string)element.Attribute("negativeDescriptiveName") ?? string.Empty
            });
        }
        foreach (XElement element in root.Elements("Player"))
        {
            Player player = new Player((int)element.Attribute("id"), (string)element.Attribute("name"));
            foreach (XElement map in element.Elements("ControllerMap"))
            {
                player.controllers.maps.AddMapsFromXml(ControllerTypeOf(map), 0, new List<string> { map.ToString() });
            }
            userData.players.Add(player);
        }
    }

    static ControllerType ControllerTypeOf(XElement element)
    {
        return (ControllerType)Enum.Parse(typeof(ControllerType), (string)element.Attribute("controllerType"));
    }
}
