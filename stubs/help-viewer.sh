#!/bin/sh
# Help viewer for Mono's Help.ShowHelp (MONO_HELP_VIEWER names it): opens the file:// URL it gets in xchm.
exec xchm "${1#file://}"
