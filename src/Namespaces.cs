// Namespaces of the game that its files import; their types stand in namespace Game.
namespace Academia { }
namespace Game.World { }
namespace Game.Query { }
namespace Game.Timeline { }
