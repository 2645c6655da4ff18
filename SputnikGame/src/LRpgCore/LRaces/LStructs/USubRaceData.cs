/*
 * A value type that names one sub-race of a race: its uint id within that race, its name and its
 * group name.
 */
namespace SputnikGame.LRpgCore.LRaces.LStructs {
    public struct USubRaceData {
        public uint Id;
        public string Name;
        public string NameGroup;

        public USubRaceData(uint id, string name, string nameGroup) {
            Id = id;
            Name = name;
            NameGroup = nameGroup;
        }
    }
}
