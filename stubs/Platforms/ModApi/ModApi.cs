// Stand-in for the Platforms.ModApi namespace that LoadingAccessories imports; nothing in it is called.
namespace Platforms.ModApi { }
