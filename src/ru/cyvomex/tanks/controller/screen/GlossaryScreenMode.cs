/*
 * Two modes of the glossary screen: GLOSSARY or HISTORY.
 */
namespace ru.cyvomex.tanks.controller.screen
{
	public enum GlossaryScreenMode
	{
		GLOSSARY,
		HISTORY
	}
}
