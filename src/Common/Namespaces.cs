// Namespaces of the maker's framework that the game's files import and from which they use nothing.
namespace Common.Attributes { }
namespace Common.Serialization { }
namespace Common.Serialize { }
namespace Common.Exceptions { }
namespace Common.Event { }
namespace Common.Debugging { }
namespace Common.GameStates { }
namespace Common.Systems { }
namespace Common.State { }
namespace Common.Json { }
namespace Common.Constants { }
namespace Common.Bounding { }
namespace Common.Asset { }
namespace Common.Input { }
namespace Common.Query.Worker { }
