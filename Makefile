# Baut das Programm und die Tests (Debians Mono).
MCS = mcs
PAKETE = -pkg:gtk-sharp-2.0 -pkg:glade-sharp-2.0 -r:Mono.Posix

all: astatine.exe

astatine.exe: src/*.cs src/gui.glade src/connectionDialogTable.glade
	$(MCS) -target:winexe -out:$@ $(PAKETE) -resource:src/gui.glade,gui.glade \
		-resource:src/connectionDialogTable.glade,connectionDialogTable.glade src/*.cs

tests.dll: astatine.exe tests/*.cs
	$(MCS) -target:library -out:$@ $(PAKETE) -pkg:nunit -r:astatine.exe tests/*.cs

check: all tests.dll
	xvfb-run -a -s "-screen 0 1280x1024x24" nunit-console -nologo -nothread tests.dll

run: all
	mono astatine.exe

clean:
	rm -f astatine.exe tests.dll TestResult.xml

.PHONY: all check run clean
