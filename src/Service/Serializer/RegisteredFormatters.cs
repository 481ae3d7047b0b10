// OdinSerializer finds the formatters of a game through these assembly attributes: the zone and
// vegetation worlds are written and read by the game's own formatters (which fill a constructed
// world). OdinFormatterEcsPool<T> is no formatter of its own here: it reads into a pool that
// already exists and keeps no component bit, so only those world formatters call it.
using OdinSerializer;

[assembly: RegisterFormatter(typeof(Components.OdinFormatterEZEcsWorld))]
[assembly: RegisterFormatter(typeof(Components.OdinFormatterEZVegetationWorld))]
