// Namespaces that files name in a using but take nothing from; declared so the usings resolve.
namespace UI { }
namespace CLUtils.UI { }
namespace Characters { }
namespace Skills { }
namespace SimpleSettings { }
namespace Entidades.BeforeRefactor { }
namespace PokeRoguelike { }
namespace Personagens { }
namespace HeavenStudio { }
namespace Game.Managers { }
