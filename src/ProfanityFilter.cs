using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used for profanity check
/// </summary>
internal sealed class ProfanityFilter
{
    private ProfanityNode root;
    private string originalInput = string.Empty;
    private List<int> startIndices = new List<int>();
    private List<int> endIndices = new List<int>();
    private List<ProfanityAlternative> substitutions = new List<ProfanityAlternative>();
    private List<char> breakers = new List<char>();
    private bool filesLoaded = false;
    private bool initialized = false;
    private bool enabled = true;

    /// <summary>
    /// TextAssets for profanity and break characters are stored in resources
    /// read and set within resources
    /// </summary>
    /// <param name="aPackName">pack name for language with profanity files</param>
    public void Initialize(string aPackName)
    {

        string resourcesFilePath = "Profanity/" + aPackName + StringResolver.ResolveString(85266717) + aPackName;
        TextAsset profanityFile = Resources.Load<TextAsset>(resourcesFilePath);

        resourcesFilePath = "Profanity/" + aPackName + StringResolver.ResolveString(85266702) + aPackName;
        TextAsset breakerFile = Resources.Load<TextAsset>(resourcesFilePath);

        resourcesFilePath = "Profanity/" + aPackName + StringResolver.ResolveString(85266747) + aPackName;
        TextAsset substitutionFile = Resources.Load<TextAsset>(resourcesFilePath);

        filesLoaded = substitutionFile != null && profanityFile != null && breakerFile != null;
        if(filesLoaded)
        {
            LoadDictionaries(substitutionFile, profanityFile, breakerFile);
        }
        else
        {
            Utility.Console.Log("Fabric Profanity files missing, disabling filter!");
        }
        initialized = true;
    }

    /// <summary>
    /// Set profanity value.
    /// </summary>
    /// <param name="aValue">Value.</param>
    public void SetEnabled(bool aValue)
    {
        enabled = aValue;
    }

    /// <summary>
    /// States profanity is set 
    /// </summary>
    public bool IsInitialized()
    {
        return initialized;
    }

    /// <summary>
    /// Loads the dictionaries.
    /// </summary>
    private void LoadDictionaries(TextAsset aSubstituteFile, TextAsset aProfanityFile, TextAsset aBreakCharFile)
    {
        ClearDictionary();
        AddProfanities(aProfanityFile);
        AddSubstitutions(aSubstituteFile);
        AddBreakCharacters(aBreakCharFile);
    }

    /// <summary>
    /// Clears the whole dictionary and creates a new root node.
    /// </summary>
    private void ClearDictionary()
    {
        root = null;
        root = new ProfanityNode('r');

        originalInput = string.Empty;
        startIndices.Clear();
        endIndices.Clear();
        substitutions.Clear();
        breakers.Clear();
    }

    /// <summary>
    /// Adds character set to dictionary tree from settings file.
    /// <param name="aProfanityFile">Profanity file.</param>
    /// </summary>
    private void AddProfanities(TextAsset aProfanityFile)
    {
        // split the text in the profanity files by return, commas and return characters args.
        char[] splitBy = new char[] { '\n', ',', '\r' };
        List<string> entries = new List<string>(aProfanityFile.text.Split(splitBy, System.StringSplitOptions.RemoveEmptyEntries));
        BuildTree(entries);
    }

    /// <summary>
    /// Adds the character set to list of charcter substitutions found from settings file.
    /// </summary>
    /// <param name="aSubstituteFile">Substitution file.</param>
    private void AddSubstitutions(TextAsset aSubstituteFile)
    {
        if(aSubstituteFile != null)
        {
            char[] splitBy = new char[] { '\n' };
            List<string> entries = new List<string>(aSubstituteFile.text.Split(splitBy, System.StringSplitOptions.RemoveEmptyEntries));
            foreach(string entry in entries)
            {
                if(entry.Length >= 3)
                {
                    ProfanityAlternative temp = new ProfanityAlternative(entry[0], entry[2]);
                    substitutions.Add(temp);
                }
            }
        }
    }

    /// <summary>
    /// Adds the character set to break characters found from settings file.
    /// </summary>
    /// <param name="aBreakCharFile">Break character file.</param>
    private void AddBreakCharacters(TextAsset aBreakCharFile)
    {
        if(aBreakCharFile != null)
        {
            char[] splitBy = new char[] { '\n' };
            List<string> entries = new List<string>(aBreakCharFile.text.Split(splitBy, System.StringSplitOptions.RemoveEmptyEntries));
            foreach(string entry in entries)
            {
                breakers.Add(entry[0]);
            }
        }
    }

    /// <summary>
    /// Creates the dictionary tree from the list of entries.
    /// </summary>
    /// <param name="aProfanityEntries">List of profanity entries.</param>
    private void BuildTree(List<string> aProfanityEntries)
    {
        foreach(string profanity in aProfanityEntries)
        {
            ProfanityNode currentNode = root;

            for(int i = 0; i < profanity.Length; i++)
            {
                char key = profanity[i];
                ProfanityNode tempNode = currentNode.children.Find(x => x.ch.Equals(key));
                if(tempNode == null)
                {
                    if(i == profanity.Length - 1)
                    {
                        tempNode = new ProfanityNode(key) { terminator = true };
                        currentNode.children.Add(tempNode);
                    }
                    else
                    {
                        tempNode = new ProfanityNode(key);
                        currentNode.children.Add(tempNode);
                    }
                }
                else if(i == profanity.Length - 1)
                {
                    tempNode.terminator = true;
                }
                currentNode = tempNode;
            }
        }
    }

    /// <summary>
    /// Returns the string with any profanities removed/replaced.
    /// </summary>
    /// <param name="aInput">Input.</param>
    public string Censor(string aInput)
    {
        if(!enabled || !filesLoaded)
        {
            return aInput;
        }

        startIndices.Clear();
        endIndices.Clear();
        originalInput = aInput;
        string input = aInput.ToLower();
        FindProfanities(ref input);
        return BuildOutput('\0');
    }

    /// <summary>
    /// Removes profanities from string based on data supplied by the dictionary tree.
    /// </summary>
    /// <param name="aInput">Input.</param>
    private void FindProfanities(ref string aInput)
    {
        for(int ix = 0; ix < aInput.Length; ix++)
        {
            MatchFrom(ref aInput, ix, ix, false, root, 0);
        }
    }

    private void MatchFrom(ref string aInput, int aCurrentChar, int aStartChar, bool aStarted, ProfanityNode aNode, int substitutionLevel)
    {
        // If we are out of range, end the recursion    
        if(aCurrentChar >= aInput.Length)
        {
            return;
        }

        char currentCharacter = aInput[aCurrentChar];
        ProfanityNode child;
        List<ProfanityNode> nextNodes = new List<ProfanityNode>();


        //first try to match from the root
        if(aCurrentChar == 0 && !aStarted)
        {
            //skip breaker characters to set start appropriately
            ProfanityNode spaceNode = root.children.Find(x => x.ch.Equals(' '));
            if(spaceNode != null)
            {
                MatchFrom(ref aInput, 0, 0, true, spaceNode, substitutionLevel);
            }

            //try and find alternatively substituted ch from the root
            List<ProfanityAlternative> alternatives = substitutions.FindAll(x => x.key.Equals(currentCharacter));
            foreach(ProfanityAlternative alt in alternatives)
            {
                ProfanityNode replace = aNode.children.Find(x => x.ch.Equals(alt.alt));
                if(replace != null)
                {
                    nextNodes.Add(replace);
                }
            }
        }

        child = aNode.children.Find(x => x.ch.Equals(currentCharacter));

        // check whether we can do any substitution
        if(currentCharacter == '*' && substitutionLevel < 2)
        {
            ++substitutionLevel;
            foreach(ProfanityNode node in aNode.children)
            {
                nextNodes.Add(node);
            }
        }

        // check whether we hit a breaker key, moving to the next character of this current node
        // if we are in a profanity.
        if(breakers.Contains(currentCharacter) && aStarted)
        {
            MatchFrom(ref aInput, aCurrentChar + 1, aStartChar, aStarted, aNode, substitutionLevel);
        }
        else if(child == null && aStarted)
        {
            if(aCurrentChar > 0)
            {
                if(currentCharacter == aInput[aCurrentChar - 1])
                {
                    if(aNode.terminator)
                    {
                        startIndices.Add(aStartChar);
                        endIndices.Add(aCurrentChar);
                    }

                    MatchFrom(ref aInput, aCurrentChar + 1, aStartChar, aStarted, aNode, substitutionLevel);
                }
                else
                {
                    List<ProfanityAlternative> alternatives = substitutions.FindAll(x => x.key.Equals(currentCharacter));
                    foreach(ProfanityAlternative alt in alternatives)
                    {
                        child = aNode.children.Find(x => x.ch.Equals(alt.alt));
                        if(child != null)
                        {
                            nextNodes.Add(child);
                        }
                    }
                }
            }
        }
        else if(child != null)
        {
            nextNodes.Add(child);
            if(aCurrentChar > 0 && currentCharacter == aInput[aCurrentChar - 1] && aNode.terminator)
            {
                startIndices.Add(aStartChar);
                endIndices.Add(aCurrentChar);
                //Skip the double
                MatchFrom(ref aInput, aCurrentChar + 1, aStartChar, aStarted, aNode, substitutionLevel);
            }
        }

        foreach(ProfanityNode node in nextNodes)
        {
            if(!aStarted)
            {
                aStarted = true;
                if(node.ch == ' ')
                {
                    aStartChar = aCurrentChar + 1;
                }
                else
                {
                    aStartChar = aCurrentChar;
                }
            }

            if(node.terminator)
            {
                startIndices.Add(aStartChar);
                endIndices.Add(aCurrentChar);
            }

            MatchFrom(ref aInput, aCurrentChar + 1, aStartChar, aStarted, node, substitutionLevel);
        }
    }

    private string BuildOutput(char aReplaceWith)
    {
        string outString = originalInput;
        for(int i = 0; i < startIndices.Count; i++)
        {
            int length = endIndices[i] - startIndices[i] + 1;
            if(length > originalInput.Length)
            {
                length = originalInput.Length;
            }
            if(length <= 0)
            {
                continue;
            }
            outString = outString.Remove(startIndices[i], length);
            string replace;
            if(aReplaceWith == '\0')
            {
                replace = new string('\0', length);
            }
            else
            {
                replace = new string(aReplaceWith, length);
            }
            outString = outString.Insert(startIndices[i], replace);
        }

        if(aReplaceWith == '\0')
        {
            outString = outString.Replace("\0", string.Empty);
        }
        return outString;
    }
}
