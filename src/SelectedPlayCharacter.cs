using System;

/// <summary>
/// The hero and pet the player last chose, kept in the binary save. A PetID below 0 means no pet.
/// </summary>
[Serializable]
public class SelectedPlayCharacter {
    private int heroID;
    private int petID;

    public SelectedPlayCharacter() {
        this.heroID = 0;
        this.petID = -1;
    }

    public int HeroID {
        get { return this.heroID; }
        set { this.heroID = value; }
    }

    public int PetID {
        get { return this.petID; }
        set { this.petID = value; }
    }
}
