/*
 * Pairs two elements as a recipe and collects the elements that mixing them yields. The result
 * list starts empty and is filled through AddResultElement; the other helpers read it afterwards.
 */
using System.Collections.Generic;

using ru.cyvomex.tanks;

public class ElementCombination
{
    public Element componentA;
    public Element componentB;
    public List<Element> result;

    public ElementCombination(Element componentA, Element componentB)
    {
        this.componentA = componentA;
        this.componentB = componentB;
        result = new List<Element>();
    }

    public void AddResultElement(Element element)
    {
        result.Add(element);
    }

    /// <summary>
    /// True as soon as one result is not yet open. An empty result list gives false.
    /// </summary>
    public bool HasNewElement() {
        bool hasNewElement = false;
        foreach(Element element in this.result) {
            if (!element.IsOpen()) {
                hasNewElement = true;
                break;
            }
        }
        return hasNewElement;
    }

    public string GetSfxName() {
        // Takes the sound from the first result's group, so at least one result must have been
        // added before this is called.
        Element element = result [0];
        return element.Group.getRandomSfxName ();
    }

    public Element GetOtherElement(Element element) {
        // Passing componentA returns componentB. Passing anything else, including null, returns
        // componentA.
        return componentA == element ? componentB : componentA;
    }

    public override string ToString() {
        return "ElementCombination element1: " + componentA.Caption + ", element2: " + componentB.Caption;
    }
}
