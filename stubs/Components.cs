// Stand-in for the namespace Components, which Tile.cs imports; nothing from it is called.
namespace Components { }
