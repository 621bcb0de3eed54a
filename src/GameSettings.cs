/*
 * Works out per-stage and per-character game values in Awake and serves them, together with the
 * gem count, to other scripts. Awake reads the stage and world numbers from PlayerPrefs and
 * chooses the character count, monster name, positions and enemy life. It also loads the item
 * table from a CSV text resource and sums item bonuses into the attack and skill levels of four
 * characters, based on saved ownership flags. Gems and item ownership are stored in PlayerPrefs,
 * so setters save at once, while the stat getters return values fixed during Awake.
 */
using UnityEngine;
using System.IO;

public class GameSettings : MonoBehaviour
{
  public float positionY;
  public int stageNumber;
  public string monsterName;
  public float monsterY;
  public bool skip;
  public int enemyLife;
  public float damageMemori;
  public float monsterEndY;

  public int[] items0;
  public int[] items1;
  public int[] items2;
  public int[] items3;
  public int[] prizes;
  public int itemId;
  public bool getItemFlag;

  public UserStats userStats;
  public Items itemLists;
  public int gem;
  public int panelSize = 90;
  public int charaCount;

  void Awake() {
    GameObject bottomObj = GameObject.Find("bottomObj");
    // If the scene has no bottomObj, positionY keeps its inspector value.
    if(bottomObj != null) {
      Vector2 bottomObjPosition = bottomObj.transform.position;
      positionY = bottomObjPosition.y;
    }
    stageNumber = PlayerPrefs.GetInt("stageNumber");
    int worldNumber = PlayerPrefs.GetInt("currentStageNumber");
    // World 0 uses two characters, world 1 uses three, and any other world uses four.
    if(worldNumber == 0) {
      charaCount = 2;
    } else if(worldNumber == 1) {
      charaCount = 3;
    } else {
      charaCount = 4;
    }
    // The saved stage number is zero-based and becomes one-based here. For example, a saved 0
    // gives stage 1 and monster name "001".
    stageNumber += 1;
    string monsterNumber = stageNumber.ToString("d3");
    monsterName = monsterNumber;
    monsterY = 2.2f;
    monsterEndY = -0.6f;
    // Stages without a life case use 10000 + stage × 2,000,000; for example, stage 10 gets
    // 20,010,000. The cases below override life and/or monsterEndY, and stages 12 and 17 keep the
    // formula life.
    enemyLife = 10000;
    enemyLife += stageNumber * 2 * 1000000;
    switch(stageNumber) {
      case 1:
        monsterY = 2.2f;
        enemyLife = 18000;
        break;
      case 2:
        monsterY = 2.2f;
        enemyLife = 36000;
        break;
      case 3:
        enemyLife = 80000;
        break;
      case 4:
        enemyLife = 400000;
        break;
      case 5:
        enemyLife = 1000000;
        break;
      case 6:
        enemyLife = 3000000;
        break;
      case 7:
        enemyLife = 10000000;
        break;
      case 8:
        enemyLife = 14000000;
        break;
      case 12:
        monsterEndY = -1.5f;
        break;
      case 17:
        monsterEndY = -1.0f;
        break;
      case 18:
        monsterEndY = -1.0f;
        enemyLife = 60000000;
        break;
      case 19:
        monsterEndY = -1.0f;
        enemyLife = 80000000;
        break;
      case 20:
        monsterEndY = 2.2f;
        enemyLife = 130000000;
        break;
    }
    // damageMemori is the share of total life that one damage point takes. At stage 1's 18000
    // life, each point is 1/18000.
    damageMemori = 1.0f / enemyLife;

    items0 = new int[15];
    items1 = new int[15];
    items2 = new int[15];
    items3 = new int[15];
    prizes = new int[3];

    userStats = new UserStats();
    userStats.stats = new UserStat[4];
    itemLists = new Items();
    // Each CSV line becomes one Item in order, so the row index is the item number. The columns
    // are atkLv, skillLv, name and a description. Each '|'-separated part of the description is
    // followed by a newline, including the last part.
    itemLists.item = new Item[60];
    TextAsset csvFile = Resources.Load("data/itemsStatus")as TextAsset;
    StringReader reader = new StringReader(csvFile.text);
    int count = 0;
    while(reader.Peek() > -1) {
      string line = reader.ReadLine();
      string[] values = line.Split(',');
      Item item = new Item();
      item.itemName = string.Empty;
      item.atkLv = int.Parse(values[0]);
      item.skillLv = int.Parse(values[1]);
      item.name = values[2];
      string[] description = values[3].Split('|');
      item.desc = string.Empty;
      for(int i = 0; i < description.Length; i ++) {
        item.desc += description[i] + "\n";
      }
      itemLists.item[count] = item;
      count ++;
    }

    for(int i = 0; i < 4; i ++) {
      int level = 1;
      int el = 1;
      for(int j = 0; j < 15; j ++) {
        // Items are interleaved by character as 4 × j + i; for example, character 1's slot 2 is
        // item 9. Each owned item (flag 1) adds its atkLv and skillLv to a base of 1.
        int itemNum = 4 * j + i;
        int get = PlayerPrefs.GetInt("chara" + i + "i" + j);
        if(i == 0) {
          items0[j] = get;
        } else if(i == 1) {
          items1[j] = get;
        } else if(i == 2) {
          items2[j] = get;
        } else if(i == 3) {
          items3[j] = get;
        }
        if(get == 1) {
          level += itemLists.item[itemNum].atkLv;
          el += itemLists.item[itemNum].skillLv;
        }
      }
      userStats.stats[i].atkLv = level;
      userStats.stats[i].skillLv = el;
    }


    int mainStage = stageNumber - 1;
    for(int i = 0; i < 3; i ++) {
      // Each stage gets three consecutive prize ids: stage 1 gets 0, 1, 2 and stage 2 gets 3, 4,
      // 5.
      prizes[i] = mainStage * 3 + i;
    }
    gem = PlayerPrefs.GetInt("gem");
  }
  public int getMonsterLife(int totalDamage) {
    int life = enemyLife - totalDamage;
    if(life < 0) {
      life = 0;
    }
    return life;
  }

  /// <summary>
  /// Returns the remaining life as a fraction from 0 to 1, computed in float so the division is not
  /// truncated. For example, 18000 life and 4500 damage gives 0.75.
  /// </summary>
  public float monsterLife(int totalDamage) {
    float life = (float)(enemyLife) - (float)(totalDamage);
    if(life <= 0.0f) {
      return 0.0f;
    }
    float ratio = life / enemyLife;
    return ratio;
  }

  /// <summary>
  /// Gem changes are written and saved to PlayerPrefs immediately.
  /// </summary>
  public void reduceGem(int g) {
    gem -= g;
    PlayerPrefs.SetInt("gem", gem);
    PlayerPrefs.Save();
  }

  public void gainGem(int g) {
    gem += g;
    PlayerPrefs.SetInt("gem", gem);
    PlayerPrefs.Save();
  }

  public int getGem() {
    // Reads the saved value rather than the gem field.
    return PlayerPrefs.GetInt("gem");
  }

  /// <summary>
  /// Marks item num as owned under "chara&lt;c&gt;i&lt;n&gt;" for chara 0–3. Any other chara writes
  /// nothing but still saves. The stats computed in Awake are not recalculated.
  /// </summary>
  public void setCharaItem(int chara, int num) {
    if(chara == 0) {
      PlayerPrefs.SetInt("chara" + chara + "i" + num, 1);
    } else if(chara == 1) {
      PlayerPrefs.SetInt("chara" + chara + "i" + num, 1);
    } else if(chara == 2) {
      PlayerPrefs.SetInt("chara" + chara + "i" + num, 1);
    } else if(chara == 3) {
      PlayerPrefs.SetInt("chara" + chara + "i" + num, 1);
    }
    PlayerPrefs.Save();
  }

  public int checkCharaItem(int chara, int num) {
    if(chara == 0) {
      // Returns 1 if the item is owned, otherwise the PlayerPrefs default of 0. Every branch reads
      // the same key.
      return PlayerPrefs.GetInt("chara" + chara + "i" + num);
    } else if(chara == 1) {
      return PlayerPrefs.GetInt("chara" + chara + "i" + num);
    } else if(chara == 2) {
      return PlayerPrefs.GetInt("chara" + chara + "i" + num);
    } else {
      return PlayerPrefs.GetInt("chara" + chara + "i" + num);
    }
  }

  public int getCharaItemCount(int chara) {
    int len = 15;
    int count = 0;
    // Counts owned items across slots 0–14 of one character.
    for(int i = 0; i < len; i ++) {
      int item = PlayerPrefs.GetInt("chara" + chara + "i" + i);
      if(item == 1) {
        count ++;
      }
    }
    return count;
  }
  public int getDamage(int num) {
    print (num);
    if(num >= 0 && num < 4) {
      // Damage is atkLv × 10 for characters 0–3. For example, base 1 plus one item with atkLv 2
      // gives 30. Any other index gets a flat 10.
      return userStats.stats[num].atkLv * 10;
    } else {
      return 10;
    }
  }
  public int getSkillLv(int num) {
    return userStats.stats[num].skillLv;
  }
  public string getItemName(int num) {
    return itemLists.item[num].name;
  }
  public string getItemDesc(int num) {
    return itemLists.item[num].desc;
  }

  public int getItemAtkLv(int num) {
    return itemLists.item[num].atkLv;
  }
  public int getItemSkillLv(int num) {
    return itemLists.item[num].skillLv;
  }
}
