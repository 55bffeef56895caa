/*
 * Stores a value split across a fixed number of int slots and converts it to and from a symbol
 * string. AddValue spreads additions round-robin over the slots, and GetValue sums them.
 * GetEncryptedData writes each slot's decimal digits as symbols from sBase with '-' between slots,
 * and DecryptData reads that form back. SyncValue and GetCombinationData do the same with plain
 * comma-separated numbers.
 */
using UnityEngine;

public class BelviriaEncrypt {
  
  int[] data = new int[5];
  int curIndex;
  int valLength = 5;
  
  /// <summary>
  /// Digit d is written as sBase[d], so sBaseLength must stay equal to the array length for
  /// DecryptData's lookup.
  /// </summary>
  string[] sBase = new string[]{"#","@","!","&","^","(",")","_","<",">"};
  int sBaseLength = 10;
  
  public void SetDataLength(int ln)
  {
    valLength = ln;
    data = new int[ln];
  }

  /// <summary>
  /// Round-trip check: decoding a string and re-encoding it must give the same string back.
  /// </summary>
  public static void TestEncryption()
  {
    string dataFirst = "@!&^-()_>-_@<-@##->_<";
    Debug.Log("First Data : " + dataFirst);
    
    BelviriaEncrypt tEnc = new BelviriaEncrypt();
    tEnc.DecryptData(dataFirst);
    int tTotal = tEnc.GetValue();
    Debug.Log("Total : " + tTotal);
    
    string encData = tEnc.GetEncryptedData();
    Debug.Log("Encyrpt Data : " + encData);
    
    if (dataFirst == encData)
      Debug.Log("Encryption Success !!");
    else
      Debug.Log("Encyption Failed !!");
      
      
  }

  public string GetEncryptedData()
  {
    string val = string.Empty;
    
    for (int i=0; i<valLength; i++)
    {
      string text = data[i] + string.Empty;
      char[] parts = text.ToCharArray();
      int tLength = parts.Length;
      
      for (int k=0; k<tLength; k++)
      {
        int idx = int.Parse(parts[k].ToString());
        val += sBase[idx];
      }
      val += "-";
    }
    
    // Drops the trailing separator. For slots 305 and 7 the result is
    // sBase[3]sBase[0]sBase[5]-sBase[7].
    return val.Substring(0,val.Length-1);
  }
  
  public void DecryptData(string dData)
  {
    string[] parts = dData.Split('-');
    int dataLn = parts.Length;
    
    // A count mismatch is only logged, and the loop still runs over the parts found.
    if (dataLn != valLength)
    {
      Debug.LogError("Decrypt Process Failed, Data Length Not Match !!");
    }
    
    for (int i=0; i<dataLn; i++)
    {
      char[] txt = parts[i].ToCharArray();
      int txtN = txt.Length;
      
      string newV = string.Empty;
      
      for (int k=0; k<txtN; k++)
      {
        for (int j=0; j<sBaseLength; j++)
        {
          if (txt[k].ToString() == sBase[j])
          {
            // Each recognised symbol adds its index as a digit, and other characters are skipped.
            newV += j;
            break;
          }
        }
      }
      
      if (newV == string.Empty)
      {
        Debug.LogError("Decryption Process #2 Failed, Data Null !!");
      }
      
      data[i] = int.Parse(newV);
    }
  }
  
  public void SyncValue(string val)
  {
    string[] parts = val.Split(',');
    int dataLn = parts.Length;
    
    if (dataLn != valLength)
    {
      Debug.LogError("Synchronization Data Error : Different Data Length");
    }
    
    for (int i=0; i<dataLn; i++)
    {
      data[i] = int.Parse(parts[i]);
    }
  }
  
  public string GetCombinationData()
  {
    string val = string.Empty;
    
    for (int i=0; i<valLength; i++)
    {
      val += data[i] + ",";
    }
    
    return val.Substring(0,val.Length-1);
  }
  
  /// <summary>
  /// With five slots, six calls of AddValue(3) leave the slots at 6,3,3,3,3, and GetValue returns
  /// 18.
  /// </summary>
  public void AddValue(int val)
  {
    if (curIndex == valLength)
      curIndex = 0;
    
    data[curIndex] += val;
    curIndex++;
  }
  
  public void SubValue(int val)
  {
  }
  
  public int GetValue()
  {
    int val = 0;
    
    for (int i=0; i<valLength; i++)
    {
      val += data[i];
    }
    
    return val;
  }
}
