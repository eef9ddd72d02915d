# Baut das Programm, die Tests und die Stand-ins in stubs/ (Debians Mono, gcc).
MCS = mcs
PAKETE = -pkg:gtk-sharp-2.0 -pkg:glade-sharp-2.0 -r:Mono.Posix
VORLADEN = LD_PRELOAD=$(CURDIR)/stubs/ptymodem.so
# make run: das Programm oeffnet PORT, der Lasertreiber-Stand-in das andere Ende
PORT = /tmp/ttyLaser
GERAETEPORT = /tmp/ttyLasertreiber
REGISTER = stubs/register.txt
CODE =

all: astatine.exe stubs/lasertreiber.exe stubs/ptymodem.so

astatine.exe: src/*.cs src/gui.glade src/connectionDialogTable.glade
	$(MCS) -target:winexe -out:$@ $(PAKETE) -resource:src/gui.glade,gui.glade \
		-resource:src/connectionDialogTable.glade,connectionDialogTable.glade src/*.cs

stubs/lasertreiber.exe: stubs/lasertreiber.cs
	$(MCS) -out:$@ stubs/lasertreiber.cs

stubs/ptymodem.so: stubs/ptymodem.c
	gcc -shared -fPIC -Wall -o $@ stubs/ptymodem.c -ldl

tests.dll: astatine.exe tests/*.cs
	$(MCS) -target:library -out:$@ $(PAKETE) -pkg:nunit -r:astatine.exe tests/*.cs

check: all tests.dll
	xvfb-run -a -s "-screen 0 1280x1024x24" env $(VORLADEN) nunit-console -nologo -nothread tests.dll

run: all
	socat pty,raw,echo=0,link=$(PORT) pty,raw,echo=0,link=$(GERAETEPORT) & socat=$$!; \
	while [ ! -e $(GERAETEPORT) ]; do sleep 0.1; done; \
	$(VORLADEN) mono stubs/lasertreiber.exe $(GERAETEPORT) $(REGISTER) "$(CODE)" & geraet=$$!; \
	echo "Schnittstellenname im Verbindungsdialog: $(PORT)"; \
	$(VORLADEN) mono astatine.exe; \
	kill $$geraet $$socat

clean:
	rm -f astatine.exe tests.dll stubs/lasertreiber.exe stubs/ptymodem.so TestResult.xml

.PHONY: all check run clean
