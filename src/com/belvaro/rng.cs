// The namespace that the solar-winds campaign setters import; the game's random numbers are
// com.belvaro.QualeniaRandom.
namespace com.belvaro.rng
{
}
