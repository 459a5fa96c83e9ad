/*
 * Loads conversation scripts from XML resources and plays them as coroutines that show subtitles,
 * play voice clips and offer choice buttons. Init parses each level's Conversations asset with
 * this component as the parser's content handler, following each root element's extends attribute
 * to the next level, and loads that level's per-language Subtitles asset into one shared Subtitles
 * table. Parsed elements are stored per conversation name. PlayCoroutine walks a conversation's
 * elements in order, skipping those whose Condition is false, and runs each element's Execute
 * coroutine. An element can redirect the walk through the next field of the single shared
 * ExecuteContext. Init must run before Play, and Update sets the skip flag that Sequence polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;

using System.IO;
using UnityEngine;

public class CSConversationsUI : MonoBehaviour, Mono.Xml.SmallXmlParser.IContentHandler {
  /// <summary>
  /// Maps subtitle names to text. Characters reported anywhere are appended to currentValue, and
  /// the buffer is cleared only when a subtitle element ends, so each stored value is everything
  /// gathered since the previous subtitle closed.
  /// </summary>
  private class Subtitles : Mono.Xml.SmallXmlParser.IContentHandler {
    SortedList<string, string> subtitles;
    string currentName;
    StringBuilder currentValue;

    public Subtitles() {
      subtitles = new SortedList<string, string>();
      currentName = string.Empty;
      currentValue = new StringBuilder();
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnStartParsing(Mono.Xml.SmallXmlParser parser) {
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnEndParsing(Mono.Xml.SmallXmlParser parser) {
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnStartElement(string name, Mono.Xml.SmallXmlParser.IAttrList attrs) {
      if (name.Equals("subtitle")) {
	this.currentName = attrs.GetValue("name");
      }
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnEndElement(string name) {
      if (name != "subtitle")
	return;

      // Init feeds every level of the extends chain into one Subtitles instance, so a name defined
      // in both a derived and a parent level throws here and aborts the parse.
      if (this.subtitles.ContainsKey(currentName)) {
	MonoBehaviour.print("Subtitle with name already exists: " + currentName);
	throw new Exception(currentName);
      }

      this.subtitles.Add(this.currentName, this.currentValue.ToString());
      // Setting Length to 0 empties the builder so the next subtitle starts from an empty buffer.
      currentValue.Length = 0;
      this.currentName = string.Empty;
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnProcessingInstruction(string name, string text) {
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnChars(string text) {
      currentValue.Append(text);
    }

    void Mono.Xml.SmallXmlParser.IContentHandler.OnIgnorableWhitespace(string text) {
    }

    /// <summary>
    /// Reads path/language/Subtitles as a TextAsset; if that resource is missing, the as-cast
    /// yields null and reading bytes throws.
    /// </summary>
    public void Parse(string path, string language) {
      TextAsset textAsset = Resources.Load(path + "/" + language + "/Subtitles") as TextAsset;
      Mono.Xml.SmallXmlParser parser = new Mono.Xml.SmallXmlParser();
      MemoryStream stream = new MemoryStream(textAsset.bytes);
      TextReader reader = new StreamReader(stream);
      parser.Parse(reader, this);
      Resources.UnloadAsset(textAsset);
    }

    /// <summary>
    /// Unknown names return a readable placeholder instead of null, so callers can still display it
    /// and measure its length.
    /// </summary>
    public string GetSubtitles(string name) {
      string r;
      if (this.subtitles.TryGetValue(name, out r))
	return r;

      return "Subtitle not found: " + name + string.Empty;
    }
  }

  /// <summary>
  /// One instance per UI, reused by every element and every play. Elements read scene, state and
  /// subtitles from it and write next to redirect PlayCoroutine.
  /// </summary>
  private class ExecuteContext {
    public string context = string.Empty;
    public CSScene scene;
    public string path;
    public string next;
    public CSSceneState state;
    public CSCharacterController mainCharacter;
    public CSConversationsUI coroutineStartup;
    public Subtitles subtitles;
    public UILabel label;
    public UIButton[] optionButtons;
    public bool canSkip = true;
    public bool skip = false;
  }

  /// <summary>
  /// Parses an expression into a chain of single comparisons. It splits at the first &amp;&amp; (or
  /// ;;, which also means &amp;&amp;) when that comes before the first ||, otherwise at the first
  /// ||. The rest is parsed recursively and merged with this part, so grouping is to the right: "a
  /// || b &amp;&amp; c" is a || (b &amp;&amp; c), and "a &amp;&amp; b || c" is a &amp;&amp; (b ||
  /// c).
  /// </summary>
  private class Condition {
    string left;
    string right;
    string op;
    bool negated;
    Condition nextCondition = null;
    string nextConditionMergeOp = string.Empty;

    public Condition(string statement) {
      statement = statement.Trim();
      int or = statement.IndexOf("||");
      if (statement.Contains("&&") && (or < 0 || statement.IndexOf("&&") < or)) {
	int i = statement.IndexOf("&&");
	nextCondition = new Condition(statement.Substring(i + 2));
	nextConditionMergeOp = "&&";
	statement = statement.Substring(0, i);
      } 
      else if (statement.Contains(";;") && (or < 0 || statement.IndexOf(";;") < or)) {
	int i = statement.IndexOf(";;");
	nextCondition = new Condition(statement.Substring(i + 2));
	nextConditionMergeOp = "&&";
	statement = statement.Substring(0, i);
      }
      else if (statement.Contains("||")) {
	int i = statement.IndexOf("||");
	nextCondition = new Condition(statement.Substring(i + 2));
	nextConditionMergeOp = "||";
	statement = statement.Substring(0, i);
      }
      
      
      // A leading '!' negates only this single comparison, not the conditions chained after it.
      if (statement.Length > 0 && statement[0] == '!') {
	statement = statement.Substring(1);
	this.negated = true;
      }
      
      // Two-character operators are tested before > and <, so "x >= 2" gives left "x", op ">=",
      // right "2" instead of splitting on ">". Only the first two split tokens are used.
      if (statement.Contains("==")) {
	this.op = "==";
	string[] tokens = statement.Split(new string[] {"=="}, StringSplitOptions.None);
	this.left = tokens[0].Trim();
	this.right = tokens[1].Trim();
      } 
      else if (statement.Contains(">=")) {
	this.op = ">=";
	string[] tokens = statement.Split(new string[] {">="}, StringSplitOptions.None);
	this.left = tokens[0].Trim();
	this.right = tokens[1].Trim();
      }
      else if (statement.Contains("<=")) {
	this.op = "<=";
	string[] tokens = statement.Split(new string[] {"<="}, StringSplitOptions.None);
	this.left = tokens[0].Trim();
	this.right = tokens[1].Trim();
      } 
      else if (statement.Contains(">")) {
	this.op = ">";
	string[] tokens = statement.Split(new string[] {">"}, StringSplitOptions.None);
	this.left = tokens[0].Trim();
	this.right = tokens[1].Trim();
      } 
      else if (statement.Contains("<")) {
	this.op = "<";
	string[] tokens = statement.Split(new string[] {"<"}, StringSplitOptions.None);
	this.left = tokens[0].Trim();
	this.right = tokens[1].Trim();
      }
      else if (statement.Contains("!=")) {
	this.op = "!=";
	string[] tokens = statement.Split(new string[] {"!="}, StringSplitOptions.None);
	this.left = tokens[0].Trim();
	this.right = tokens[1].Trim();
      } 
      else {
	// With no operator the whole text is a single operand, tested in IsTrue for whether it
	// evaluates to a number.
	this.left = statement.Trim();
	this.right = null;
	this.op = null;
      }
    }

    /// <summary>
    /// Both operands go through the scene state's EvalAsFloat, using the context string as
    /// namespace. The chained condition is evaluated before merging, so it runs even when this part
    /// already decides the result.
    /// </summary>
    public bool IsTrue(ExecuteContext context) {
      bool r;
      float left = context.state.EvalAsFloat(this.left, context.context);
      MonoBehaviour.print("Left evaluated as: " + left);

      if (this.op == null) {
	// A bare operand is true when its value is not NaN; with '!' it is true when the value is NaN.
	r = this.negated ? float.IsNaN(left) : !float.IsNaN(left);
      } else {
	float right = context.state.EvalAsFloat(this.right, context.context);
	MonoBehaviour.print("Right evaluated as: " + right);

	bool r2;
	if (this.op == ">") {
	  r2 = left > right;
	} else if (this.op == "<") {
	  r2 = left < right;
	} else if (this.op == ">=") {
	  r2 = left >= right;
	} else if (this.op == "<=") {
	  r2 = left <= right;
	} else if (this.op == "==") {
	  // Comparisons are exact float comparisons. If either side is NaN, every operator gives false
	  // except !=, which gives true.
	  r2 = (left == right);
	} else if (this.op == "!=") {
	  r2 = !(left == right);
	} else {
	  throw new Exception("Invalid operation");
	}

	r = this.negated ? !r2 : r2;
      }

      if (this.nextCondition != null) {
	bool next = this.nextCondition.IsTrue(context);
	if (this.nextConditionMergeOp == "&&")
	  return r && next;
	else if (this.nextConditionMergeOp == "||")
	  return r || next;
	else
	  throw new Exception("Invalid merge operation");
      }

      return r;
    }
  }

  /// <summary>
  /// Holds a conversation's top-level elements in file order. FindById returns the first element
  /// with a matching id and throws when none matches, which ends the running PlayCoroutine.
  /// </summary>
  class Conversation {
    public List<ConversationElement> elements;

    public Conversation() {
      this.elements = new List<ConversationElement>();
    }

    public int FindById(string id) {
      int i = this.elements.FindIndex(delegate(ConversationElement el) { return el.id == id; });
      if (i < 0) {
	throw new Exception("Could not find by id: " + id);
      }

      return i;
    }
  }

  /// <summary>
  /// PlayCoroutine tests condition before calling Execute. OneOf runs its chosen child directly, so
  /// a child's condition is not tested there.
  /// </summary>
  private abstract class ConversationElement {
    public string id;
    public Condition condition;

    public abstract IEnumerator Execute(ExecuteContext context);
  }

  private class Sequence : ConversationElement {
    public string speaker;
    public string text;
    public string audio;
    public string path;
    /// <summary>
    /// A negative duration means the display time is derived from the voice clip or from the
    /// subtitle length.
    /// </summary>
    public float duration = -1;
    public bool canSkipSequence = true;
  
    /// <summary>
    /// Resolves the subtitle and voice clip, computes how long to show the line, colours the label
    /// for the speaker and animates the speaker while waiting, then restores everything.
    /// </summary>
    public override IEnumerator Execute(ExecuteContext context) {
      MonoBehaviour.print("Executing sequence: " + text);
      float time = this.duration;
      string subtitle = context.subtitles.GetSubtitles(this.text);
      AudioClip audioClip = null;
      if (this.audio != null) {
	audioClip = Resources.Load(this.path + "/" + this.audio) as AudioClip;
      } else {
	// Try default audio files
	string au = this.text.Replace('/', '_');
	audioClip = Resources.Load(this.path + "/" + au) as AudioClip;
      }
      if (this.duration < 0) {
	if (audioClip == null) {
	  // Without a clip the time is 0.5 s plus one second per 12 characters, so a 60-character line
	  // lasts 5.5 s. With a clip it is the clip length plus 0.2 s. An explicit duration of zero or
	  // more replaces both.
	  time = 0.5f + subtitle.Length / 12.0f;
	} else {
	  time = audioClip.length + 0.2f;
	}
      }

      // The scene's main character speaks unless a speaker is named. Later steps check speaker for
      // null before using it.
      CSCharacterController speaker = context.scene.mainCharacter;
      Color outlineColor;
      Color color = CSColorSpeaker.GetColorForSpeaker(this.speaker, out outlineColor);
      if (this.speaker != null)
	{
	  speaker = context.scene.GetSpeaker(this.speaker);
	}
      AudioSource audioSource = null;
      // The AudioSource lookup, with the main character's source as fallback, only decides whether
      // to play. The clip itself plays through PlayClipAtPoint at the world origin at the scene's
      // voice volume.
      if (audioClip != null && speaker != null) {
	audioSource = speaker.GetComponent<AudioSource>();
	if (!audioSource)
	  {
	    audioSource = context.mainCharacter.GetComponent<AudioSource>();
	  }
	if (audioSource != null) {
	  MonoBehaviour.print("Playing one shot");
	  AudioSource.PlayClipAtPoint(audioClip, Vector3.zero, context.scene.options.voiceVolume);
	}
      }

      float t = 0;
      context.label.enabled = true;
      context.label.text = subtitle;
      context.label.color = color;
      context.label.effectColor = outlineColor;
      if (speaker != null) {
	speaker.StartTalk();
      }
      // Counts frame time until the display time runs out. It stops early only if this sequence is
      // skippable and skip is set; Update sets skip on release and PlayCoroutine clears it before
      // each element.
      while(t < time) {
	if (this.canSkipSequence && context.skip) {
	  break;
	}
	t += Time.deltaTime;
	yield return null;
      }
      if (audioSource != null) {
	// Unload sounds so you don't get weird pauses
	// when fast forwarding
	Resources.UnloadAsset(audioClip);
      }
      if (speaker != null) {
	speaker.EndTalk();
      }
      context.label.enabled = false;
    }
  }

  /// <summary>
  /// Runs one child picked by the scene state's NextRandom, given the child count. The child runs
  /// as a nested coroutine on this UI, so a goto it sets still reaches PlayCoroutine through the
  /// shared context.
  /// </summary>
  private class OneOf : ConversationElement {
    public List<ConversationElement> elements;
    
    public OneOf() {
      this.elements = new List<ConversationElement>();
    }
    
    public override IEnumerator Execute(ExecuteContext context) {
      int i = context.state.NextRandom(this.elements.Count);
      MonoBehaviour.print("Executing random: " + i);
      yield return context.coroutineStartup.StartCoroutine(this.elements[i].Execute(context));
    }
  }

  class Option {
    public Condition condition;
    public string text;
    public string gotoElement;
  }

  /// <summary>
  /// Shows the options whose conditions hold, waits for a click, then sets next to the chosen
  /// option's goto id. whichClicked is an index into the available list, because button i shows
  /// available[i].
  /// </summary>
  private class Options : ConversationElement {
    public List<Option> options;
    private ExecuteContext context;
    int whichClicked = -1;

    public Options() {
      this.options = new List<Option>();
    }

    /// <summary>
    /// Maps the clicked button's GameObject back to its index in optionButtons.
    /// </summary>
    void OnButtonClicked(GameObject which) {
      for (int i = 0; i < context.optionButtons.Length; ++i) {
	if (which == context.optionButtons[i].gameObject) {
	  whichClicked = i;
	}
      }
    }

    public override IEnumerator Execute(ExecuteContext context) {
      this.context = context;
      // The same Options instance runs on every play, so the click index must be cleared first.
      this.whichClicked = -1;

      List<Option> available = new List<Option>();
      for (int i = 0; i < this.options.Count; ++i) {
	if (this.options[i].condition != null) {
	  if (!this.options[i].condition.IsTrue(context)) {
	    continue;
	  }
	}
	available.Add(this.options[i]);
	MonoBehaviour.print("Added available option: goto ->" + this.options[i].gotoElement);
      }

      // Keeps at most five options by removing the second-to-last each time, so the last option
      // always survives. For seven options A to G, F and then E are removed, leaving A, B, C, D,
      // G.
      while (available.Count > 5) {
	available.RemoveAt(available.Count - 2);
      }

      // After reversing, the last declared option sits on button 0; for the example above the
      // buttons read G, D, C, B, A. optionButtons must have at least as many entries as available
      // options.
      available.Reverse();

      for (int i = 0; i < available.Count; ++i) {
	UIButton button = context.optionButtons[i];
	button.transform.FindChild("Label").GetComponent<UILabel>().text = context.subtitles.GetSubtitles(available[i].text).Trim();
	button.gameObject.SetActive(true);
	// The handler is added on each run and removed again below, so repeated runs do not stack
	// handlers on a button.
	UIEventListener.Get(button.gameObject).onClick += this.OnButtonClicked;
      }

      // The ambient sound, faded out by PlayCoroutine for the conversation, fades back in while
      // the player chooses and out again afterwards.
      if (context.scene.ambiendSoundControl != null)
	context.scene.StartCoroutine(context.scene.ambiendSoundControl.FadeIn());
      // Wait until the option is chosen
      while (this.whichClicked < 0) {
	yield return null;
      }

      if (context.scene.ambiendSoundControl != null)
	context.scene.StartCoroutine(context.scene.ambiendSoundControl.FadeOut());
      for (int i = 0; i < available.Count; ++i) {
	UIButton button = context.optionButtons[i];
	button.gameObject.SetActive(false);
	UIEventListener.Get(button.gameObject).onClick -= this.OnButtonClicked;
      }

      // Which one did we click?
      context.next = available[whichClicked].gotoElement;
      yield return null;
    }
  }

  /// <summary>
  /// Sets next to gotoId. PlayCoroutine ends the conversation when it is "exit" and otherwise jumps
  /// to the element with that id.
  /// </summary>
  private class Goto : ConversationElement {
    public string gotoId;
    
    public override IEnumerator Execute(ExecuteContext context) {
      Debug.Log("Goto:" + gotoId.ToString());
      context.next = gotoId;
      yield return null;
    }
  }

  /// <summary>
  /// Each variable element passes its variable name to the matching CSSceneState operation and
  /// finishes after one frame.
  /// </summary>
  private class Define : ConversationElement {
    public string variable;
    
    public override IEnumerator Execute(ExecuteContext context) {
      Debug.Log("Defining:" + variable);
      context.state.DefineOrIncrement(variable);
      yield return null;
    }
  }

  private class Undef : ConversationElement {
    public string variable;
    
    public override IEnumerator Execute(ExecuteContext context) {
      Debug.Log("Undef:" + variable);
      context.state.Undef(variable);
      yield return null;
    }
  }

  private class Increment : ConversationElement {
    public string variable;
    
    public override IEnumerator Execute(ExecuteContext context) {
      Debug.Log("Increment:" + variable);
      context.state.Increment(variable);
      yield return null;
    }
  }

  private class Decrement : ConversationElement {
    public string variable;
    
    public override IEnumerator Execute(ExecuteContext context) {
      Debug.Log("Decrement:" + variable);
      context.state.Decrement(variable);
      yield return null;
    }
  }

  private class SetVariable : ConversationElement {
    public string variable;
    public string val;
    
    public override IEnumerator Execute(ExecuteContext context) {
      Debug.Log("Setting:" + variable + "=" + val);
      context.state.Set(variable, val);
      yield return null;
    }
  }

  private Subtitles subtitles;
  /// <summary>
  /// Keyed by conversation name. Init parses the starting level before the levels it extends, so a
  /// derived level's conversation keeps its name and a parent's duplicate is only logged.
  /// </summary>
  SortedList<string, Conversation> conversations = new SortedList<string, Conversation>();
  private string language;
  public UILabel subtitleLabel;
  /// <summary>
  /// Set from the root element's extends attribute; Init clears it before each parse and then
  /// follows it to the next level, so the chain stops at a level without one.
  /// </summary>
  private string extends;
  private string currentPath;
  ExecuteContext executeContext = new ExecuteContext();
  /// <summary>
  /// Names requested by PlayCoroutine but not defined, each recorded once.
  /// </summary>
  List<string> unspecifiedConversations = new List<string>();
  CSScene scene;
  /// <summary>
  /// Stays true from the frame two touches are seen until all touches lift, so releasing after a
  /// multi-finger gesture does not skip.
  /// </summary>
  bool isMultiTouch;

  /// <summary>
  /// Parser state: the open conversation plus any open oneof or options container that collects the
  /// following child elements.
  /// </summary>
  Conversation parsingConversation;
  string parsingConversationName;
  OneOf parsingOneOf;
  Options parsingOptions;
  public UIButton[] optionButtons = new UIButton[0];

  void Mono.Xml.SmallXmlParser.IContentHandler.OnStartParsing(Mono.Xml.SmallXmlParser parser) {
  }

  void Mono.Xml.SmallXmlParser.IContentHandler.OnEndParsing(Mono.Xml.SmallXmlParser parser) {
  }

  /// <summary>
  /// Accepts the conversations root, then one conversation at a time, then element tags inside it.
  /// Any unknown tag throws and aborts the whole parse.
  /// </summary>
  void Mono.Xml.SmallXmlParser.IContentHandler.OnStartElement(string name, Mono.Xml.SmallXmlParser.IAttrList attrs) {
    if (name.Equals("conversations")) {
      if (attrs.GetValue("extends") != null) {
	this.extends = attrs.GetValue("extends");
      }
      return;
    }

    // Outside a conversation the only tag allowed is conversation.
    if (parsingConversation == null) {
      if (!name.Equals("conversation")) {
	throw new Exception("XML parsing exception");
      }

      parsingConversation = new Conversation();
      parsingConversationName = attrs.GetValue("name");
      return;
    }

    if (name.Equals("sequence")) {
      Sequence sequence = new Sequence();
      XmlParseCommonAttributes(sequence, attrs);

      if (attrs.GetValue("speaker") != null) {
	sequence.speaker = attrs.GetValue("speaker");
      }

      if (attrs.GetValue("text") != null) {
	sequence.text = attrs.GetValue("text");
      } else {
	Debug.LogError("text not set for sequence, error");
      }

      if (attrs.GetValue("audio") != null) {
	sequence.audio = attrs.GetValue("audio");
      }

      if (attrs.GetValue("duration") != null) {
	sequence.duration = System.Single.Parse(attrs.GetValue("duration"), System.Globalization.CultureInfo.InvariantCulture);
      }

      if (attrs.GetValue("canSkip") != null) {
	// Only the exact value "true" enables skipping. canInterrupt is read after canSkip, so it wins
	// when both are present.
	sequence.canSkipSequence = attrs.GetValue("canSkip") == "true" ? true : false;
      }

      if (attrs.GetValue("canInterrupt") != null) {
	sequence.canSkipSequence = attrs.GetValue("canInterrupt") == "true" ? true : false;
      }
      
      // Captures the level being parsed, so voice clips resolve next to the file that defines the
      // sequence rather than the starting level.
      sequence.path = this.currentPath + "/" + this.language;
      XmlAddElement(sequence);
    } else if (name == "oneof") { 
      parsingOneOf = new OneOf();
      XmlParseCommonAttributes(parsingOneOf, attrs);
    } else if (name == "options") {
      parsingOptions = new Options();
      XmlParseCommonAttributes(parsingOptions, attrs);
    } else if (name == "option") {
      if (parsingOptions == null)
	throw new Exception("Option only valid inside of options tag");
      Option option = new Option();
      if (attrs.GetValue("condition") != null) {
	option.condition = new Condition(attrs.GetValue("condition"));
      }
      if (attrs.GetValue("text") != null) {
	option.text = attrs.GetValue("text");
      } else {
	Debug.LogError("text not set for option, error");
      }
      if (attrs.GetValue("goto") != null) {
	option.gotoElement = attrs.GetValue("goto");
      } else {
	Debug.LogError("goto not set for option, error");
      }
      parsingOptions.options.Add(option);
    } else if (name == "define") {
      Define define = new Define();
      XmlParseCommonAttributes(define, attrs);
      define.variable = attrs.GetValue("variable");
      XmlAddElement(define);
    } else if (name == "set") {
      SetVariable setVariable = new SetVariable();
      XmlParseCommonAttributes(setVariable, attrs);
      setVariable.variable = attrs.GetValue("variable");
      if (setVariable.variable == null) {
	setVariable.variable = attrs.GetValue("name");
      }
      setVariable.val = attrs.GetValue("value");
      if (setVariable.variable == null || setVariable.val == null) {
	Debug.LogError("set does not have required fields variable and value");
      }
      XmlAddElement(setVariable);
    } else if (name == "goto") {
      Goto g = new Goto();
      XmlParseCommonAttributes(g, attrs);
      if (attrs.GetValue("where") != null) {
	g.gotoId = attrs.GetValue("where");
      } else {
	Debug.LogError("goto does not have required fields where");
      }
      XmlAddElement(g);
    } else if (name == "undef") {
      Undef u = new Undef();
      XmlParseCommonAttributes(u, attrs);

      u.variable = attrs.GetValue("variable");
      if (u.variable == null) {
	Debug.LogError("undef does not have required field variable");
      }
      XmlAddElement(u);
    } else if (name == "increment") {
      Increment i = new Increment();
      XmlParseCommonAttributes(i, attrs);

      i.variable = attrs.GetValue("variable");
      if (i.variable == null) {
	Debug.LogError("increment does not have required field variable");
      }
      XmlAddElement(i);
    } else if (name == "decrement") {
      Decrement d = new Decrement();
      XmlParseCommonAttributes(d, attrs);

      d.variable = attrs.GetValue("variable");
      if (d.variable == null) {
	Debug.LogError("decrement does not have required field variable");
      }
      XmlAddElement(d);
    } else {
      throw new Exception("Invalid conversation sequence");
    }
  }

  /// <summary>
  /// Closing options or oneof adds the finished container as a single element of the conversation.
  /// </summary>
  void Mono.Xml.SmallXmlParser.IContentHandler.OnEndElement(string name) {
    if (name.Equals("conversations")) {
      return;
    }

    if (name.Equals("options")) {
      XmlAddElement(parsingOptions);
      parsingOptions = null;
    }
    
    if (name.Equals("oneof")) {
      OneOf r = parsingOneOf;
      // parsingOneOf is cleared before adding, so XmlAddElement puts the oneof into the
      // conversation instead of into itself.
      parsingOneOf = null;

      XmlAddElement(r);
    }

    if (name.Equals("conversation")) {
      // A duplicate name keeps the first definition and only prints a message.
      if (this.conversations.ContainsKey(this.parsingConversationName)) {
	print("Conversation " + this.parsingConversationName + " already exists");
      }
      else {
	this.conversations.Add(this.parsingConversationName, this.parsingConversation);
      }
      this.parsingConversation = null;
    }
  }

  void Mono.Xml.SmallXmlParser.IContentHandler.OnProcessingInstruction(string name, string text) {
  }

  void Mono.Xml.SmallXmlParser.IContentHandler.OnChars(string text) {
  }

  void Mono.Xml.SmallXmlParser.IContentHandler.OnIgnorableWhitespace(string text) {
  }

  /// <summary>
  /// Hides the subtitle label and all option buttons until used. On screens wider than 1024 the
  /// line width is two thirds of the screen, e.g. 1920 gives 1280; otherwise it is the width minus
  /// 200, e.g. 800 gives 600.
  /// </summary>
  void Start() {
    subtitleLabel.enabled = false;

    for (int i = 0; i < this.optionButtons.Length; ++i) {
      optionButtons[i].gameObject.SetActive(false);
    }

    if (Screen.width > 1024) {
      subtitleLabel.lineWidth = Screen.width * 2 / 3;
    } else {
      subtitleLabel.lineWidth = Screen.width - 200;
    }
  }

  /// <summary>
  /// Runs every frame: a primary button release requests a skip unless a multi-touch gesture is in
  /// progress. The multi-touch flag is updated after the release check, using the touch count of
  /// this frame.
  /// </summary>
  void Update() {
    if (Input.GetMouseButtonUp(0) && !isMultiTouch) {
      executeContext.skip = true;
    }

    if (Input.touchCount == 0) {
      isMultiTouch = false;
    }

    if (Input.touchCount >= 2) {
      isMultiTouch = true;
    }
  }

  void OnDestroy() {
  }

  /// <summary>
  /// Walks the extends chain from path, parsing each level's Conversations and that level's
  /// Subtitles for the language. Every level must have both resources or the load throws. The
  /// context is then wired to the label, subtitles, main character and buttons.
  /// </summary>
  public void Init(CSScene scene, string path, string language) {
    MonoBehaviour.print("Initializing conversation UI: " + path);
    this.language = language;
    this.scene = scene;
    this.subtitles = new Subtitles();
    this.currentPath = path;
    while (!string.IsNullOrEmpty(this.currentPath)) {
      TextAsset textAsset = Resources.Load(this.currentPath + "/Conversations") as TextAsset;
      Mono.Xml.SmallXmlParser parser = new Mono.Xml.SmallXmlParser();
      MemoryStream stream = new MemoryStream(textAsset.bytes);
      TextReader reader = new StreamReader(stream);
      this.extends = null;
      parser.Parse(reader, this);
      Resources.UnloadAsset(textAsset);
      subtitles.Parse(this.currentPath, language);

      this.currentPath = this.extends;
    }
    this.executeContext.path = path + "/" + language;
    this.executeContext.label = subtitleLabel;
    this.executeContext.subtitles = subtitles;
    this.executeContext.mainCharacter = scene.mainCharacter;
    this.executeContext.optionButtons = this.optionButtons;
  }

  /// <summary>
  /// Collects subtitles of top-level Sequence elements only; sequences inside a oneof are not
  /// included. An unknown conversation gives a one-entry placeholder list and logs an error.
  /// </summary>
  public List<string> GetSubtitles(string conversation) {
    Conversation c;
    if (!conversations.TryGetValue(conversation, out c)) {
      List<string> r = new List<string>();
      r.Add("Unspecified conversation");
      Debug.LogError("Could not find conversation: " + conversation);
      return r;
    }

    List<string> result = new List<string>();
    for (int i = 0; i < c.elements.Count; ++i) {
      if (c.elements[i] is Sequence) {
	Sequence s = c.elements[i] as Sequence;
	result.Add(subtitles.GetSubtitles(s.text));
      }
    }

    return result;
  }

  public Coroutine Play(string name, string context) {
    return StartCoroutine(PlayCoroutine(name, context));
  }

  /// <summary>
  /// Uses the owner's GameObject name as the context string.
  /// </summary>
  public Coroutine Play(string name, GameObject owner) {
    string context = owner.name;
    return StartCoroutine(PlayCoroutine(name, context));
  }

  public IEnumerator PlayCoroutine(string name, string context) {
    MonoBehaviour.print("Playing conversation: " + name);
    
    if (context == null) {
      context = string.Empty;
    }
    // The context key scopes conversation variables. For scene "Hall", owner "Door" and
    // conversation "greet" it is "Hall@Door:greet", and the play counter is
    // "Hall@Door:greet/count".
    this.executeContext.context = this.scene.sceneName + "@" + context + ":" + name;
    this.executeContext.state = scene.state;
    this.executeContext.scene = scene;

    Conversation conversation;
    // An unknown conversation waits one frame, logs, records the name and ends without touching
    // the ambient sound.
    if (!this.conversations.TryGetValue(name, out conversation)) {
      yield return null;
      print("Conversation " + name + " does not exist");
      if (!this.unspecifiedConversations.Contains(name)) {
	this.unspecifiedConversations.Add(name);
      }
      yield break;
    }

    if (scene.ambiendSoundControl != null) {
      StartCoroutine(scene.ambiendSoundControl.FadeOut());
    }

    // Counts how often this conversation has played in this context, so conditions can test the
    // /count variable.
    this.executeContext.state.DefineOrIncrement(this.executeContext.context + "/count");
    print("Defined value " + this.executeContext.context + "/count=" + this.executeContext.state.Get(this.executeContext.context + "/count"));
    this.executeContext.coroutineStartup = this;
    this.executeContext.next = null;
    print("Number of elements: " + conversation.elements.Count);
    yield return null;
    // The index moves forward by one unless an element set next, in which case "exit" ends the
    // loop and any other id jumps to that element. next and skip are cleared before each element
    // so neither carries over from the previous one.
    for (int i = 0; i < conversation.elements.Count;) {
      this.executeContext.next = null;
      executeContext.skip = false;
      ConversationElement element = conversation.elements[i];
      if (element.condition != null) {
	if (!element.condition.IsTrue(this.executeContext)) {
	  print("Skipping element: " + element.id);
	  i++;
	  continue;
	}
      }
      
      yield return StartCoroutine(element.Execute(this.executeContext));

      if (this.executeContext.next != null) {
	if (this.executeContext.next == "exit") {
	  break;
	}

	i = conversation.FindById(this.executeContext.next);
      } else {
	i++;
      }
    }
    if (scene.ambiendSoundControl != null) {
      StartCoroutine(scene.ambiendSoundControl.FadeIn());
    }
  }

  /// <summary>
  /// Reads the condition and id attributes that every element kind may carry.
  /// </summary>
  private void XmlParseCommonAttributes(ConversationElement element, Mono.Xml.SmallXmlParser.IAttrList attrs) {
    if (attrs.GetValue("condition") != null) {
      element.condition = new Condition(attrs.GetValue("condition"));
    }

    if (attrs.GetValue("id") != null) {
      element.id = attrs.GetValue("id");
    }
  }

  /// <summary>
  /// While a oneof is open its children go into it; otherwise they go into the current
  /// conversation, which OnStartElement guarantees is open.
  /// </summary>
  private void XmlAddElement(ConversationElement element) {
    if (this.parsingOneOf != null) {
      this.parsingOneOf.elements.Add(element);
    } else {
      this.parsingConversation.elements.Add(element);
    }
  }
}
