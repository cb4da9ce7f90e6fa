// The namespace that ten scripts import; nothing of the game is declared in it.
namespace CroquetAssets { }
