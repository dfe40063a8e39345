/*
 * Holds one customization choice: the hero's element, which part it is, and that part's own
 * element, all set by the constructor.
 */
using BelmeZa;
using UnityEngine;
public class CustomizationPart {
    public GameEnums.ELEMENTS heroElement;
    public GameEnums.CUSTOMIZATION_PART partId;
    public GameEnums.ELEMENTS partElement;

    public CustomizationPart(GameEnums.ELEMENTS aHeroElement, GameEnums.CUSTOMIZATION_PART aPartId,
                             GameEnums.ELEMENTS aPartElement) {
        heroElement = aHeroElement;
        partId = aPartId;
        partElement = aPartElement;
    }
}
