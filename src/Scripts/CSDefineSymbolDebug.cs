using System.Collections;
using UnityEngine;

public class CSDefineSymbolDebug : MonoBehaviour {

    public string symbolName;
    public string symbolValue = "1";

    IEnumerator Start() {
        yield break;
    }
}
